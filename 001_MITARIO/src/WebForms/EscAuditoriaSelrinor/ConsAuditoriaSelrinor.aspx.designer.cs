namespace Escolar.WebForms.EscAuditoriaSelrinor {
    
    
    /// <summary>
    /// Classe ConsAuditoriaSelrinor.
    /// </summary>
    public partial class ConsAuditoriaSelrinor {
        
        /// <summary>
        /// Controle Label6.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label6;
        
        /// <summary>
        /// Controle txtAnoLetivo.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtAnoLetivo;
        
        /// <summary>
        /// Controle Label1.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label1;
        
        /// <summary>
        /// Controle txtCodProvider.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodProvider;
        
        /// <summary>
        /// Controle Label3.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label3;
        
        /// <summary>
        /// Controle txtNomeInstituicao.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtNomeInstituicao;
        
        /// <summary>
        /// Controle Label4.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label4;
        
        /// <summary>
        /// Controle txtDataSelrinorIni.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::Utils.Controls.TextBoxUtils txtDataSelrinorIni;
        
        /// <summary>
        /// Controle CalendarExtender1.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        
        /// <summary>
        /// Controle Label2.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label2;
        
        /// <summary>
        /// Controle txtDataSelrinorFin.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::Utils.Controls.TextBoxUtils txtDataSelrinorFin;
        
        /// <summary>
        /// Controle CalendarExtender2.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
        
        /// <summary>
        /// Controle btnPesquisar.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.ASPxButton btnPesquisar;
        
        /// <summary>
        /// Controle grdArquivo.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.ASPxGridView grdArquivo;
        
        /// <summary>
        /// Controle popUp.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.ASPxPopupControl popUp;
        
        /// <summary>
        /// Controle PopupControlContentControl1.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        
        /// <summary>
        /// Controle btnProcessar.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.ASPxButton btnProcessar;
        
        /// <summary>
        /// Controle btnDetalhes.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.ASPxButton btnDetalhes;
        
        /// <summary>
        /// Controle btnAlunosAusentes.
        /// </summary>
        /// <remarks>
        /// Campo gerado automaticamente.
        /// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
        /// </remarks>
        protected global::DevExpress.Web.ASPxButton btnAlunosAusentes;
    }
}
