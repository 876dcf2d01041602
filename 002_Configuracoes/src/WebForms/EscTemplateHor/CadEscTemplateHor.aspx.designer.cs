namespace Configuracoes.WebForms.EscTemplateHor
{
	public partial class CadEscTemplateHor
	{
		protected global::System.Web.UI.WebControls.Label Label6;
		protected global::Utils.Controls.TextBoxUtils txtCodigo;
		protected global::System.Web.UI.WebControls.Label Label2;
		protected global::Utils.Controls.TextBoxUtils txtDescricao;
		protected global::System.Web.UI.WebControls.Label Label7;
		protected global::Utils.Controls.CheckBoxUtils chkSEG_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkTER_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkQUA_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkQUI_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkSEX_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkSAB_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkDOM_MAT;
		protected global::Utils.Controls.CheckBoxUtils chkSEG_VES;
		protected global::Utils.Controls.CheckBoxUtils chkTER_VES;
		protected global::Utils.Controls.CheckBoxUtils chkQUA_VES;
		protected global::Utils.Controls.CheckBoxUtils chkQUI_VES;
		protected global::Utils.Controls.CheckBoxUtils chkSEX_VES;
		protected global::Utils.Controls.CheckBoxUtils chkSAB_VES;
		protected global::Utils.Controls.CheckBoxUtils chkDOM_VES;
		protected global::Utils.Controls.CheckBoxUtils chkSEG_NOT;
		protected global::Utils.Controls.CheckBoxUtils chkTER_NOT;
		protected global::Utils.Controls.CheckBoxUtils chkQUA_NOT;
		protected global::Utils.Controls.CheckBoxUtils chkQUI_NOT;
		protected global::Utils.Controls.CheckBoxUtils chkSEX_NOT;
		protected global::Utils.Controls.CheckBoxUtils chkSAB_NOT;
		protected global::Utils.Controls.CheckBoxUtils chkDOM_NOT;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::Utils.Controls.RadioButtonListUtils rbSituacao;
		protected global::DevExpress.Web.ASPxPopupControl popUp;
		protected global::DevExpress.Web.ASPxButton btnSalvarNovo;
		protected global::DevExpress.Web.ASPxButton btnSalvarFechar;
		protected global::DevExpress.Web.ASPxButton btnHistorico;
		protected global::DevExpress.Web.ASPxButton btnFechar;
	}
}
