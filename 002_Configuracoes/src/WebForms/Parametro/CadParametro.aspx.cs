/*
 * Lets an administrator edit the "VT" module's parameter rows in the "VTMANAGER" group for the
 * logged-in company, one form control per parameter name. On the first request the rows are read
 * into a typed DataTable kept in session, and AtribuiValorObjeto copies each stored value into its
 * control. On save, Salvar walks the ListaParametros names and reads each control through
 * ObtemValorObjeto. It adds rows for newly filled names and updates rows whose value changed, then
 * writes only the changed rows inside one OleDb transaction. After a successful write it redirects
 * to the query page.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Configuracoes.Library.MasterPages;
using Utils.Classes;
using Utils.Controls;
using DevExpress.Web;
using Configuracoes.Classes.Parametro.DsPARAMETROTableAdapters;
using Configuracoes.Classes.Parametro;
using Configuracoes.Classes;
using Configuracoes.Classes.Pais;

namespace Configuracoes.WebForms.Parametro
{
    public class CadParametro : CadastroBase
    {
        /// <summary>
        /// Target of every redirect from this page, both after a successful save and from the close
        /// button.
        /// </summary>
        public const string PaginaConsulta = "/Default.aspx";
        /// <summary>
        /// Group and module keys used to filter the rows read in PreparaAlteracao and stamped on
        /// each new row in Salvar, so both must stay in step with the stored data.
        /// </summary>
        public const string ParNomeGrupo = "VTMANAGER";
        public const string SiglaModuloPadrao = "VT";

        // Lista de Parametros
        public const string ParREMESSASEQUENCIA = "REMESSASEQUENCIA";
        /// <summary>
        /// Each constant's value must be spelled exactly like the ListaParametros member of the
        /// same name, because Salvar passes enum names to ObtemValorObjeto, which compares them
        /// against these constants.
        /// </summary>
        public const string ParREMESSASEQUENCIASICOOB = "REMESSASEQUENCIASICOOB";
        public const string ParREMESSASEQUENCIAITAU    = "REMESSASEQUENCIAITAU";        

        /// <summary>
        /// The country and state defaults are bound to drop-down lists rather than text boxes, so
        /// their stored value must match a list item's value to be shown.
        /// </summary>
        public const string ParPaisPadrao      = "PAISPADRAO";
        public const string ParUfPadrao        = "UFPADRAO";

        public const string ParEMAILREMETENTE    = "EMAILREMETENTE";
        public const string ParEMAILNOMEREMETENTE = "EMAILNOMEREMETENTE";        
        public const string ParEMAILCOPIA       = "EMAILCOPIA";
        public const string ParEMAILSMTP      = "EMAILSMTP";
        public const string ParEMAILUSUARIOAUT= "EMAILUSUARIOAUT";
        /// <summary>
        /// The stored password is not placed in this text box on load; see ObtemValorObjeto for how
        /// a blank box keeps the saved value.
        /// </summary>
        public const string ParEMAILSENHAAUT  = "EMAILSENHAAUT";
        public const string ParEMAILFONECONTATO = "EMAILFONECONTATO";

        public const string ParLISTACODPDVTERMINAL          = "LISTACODPDVTERMINAL";
        public const string ParLISTACODPDVPARCEIRO          = "LISTACODPDVPARCEIRO";
        public const string ParLISTACODPDVMTU               = "LISTACODPDVMTU";
        public const string ParLISTACODPDVMTUMOVEL          = "LISTACODPDVMTUMOVEL";
        public const string ParLISTACODPDVMTUFACIL          = "LISTACODPDVMTUFACIL";
        public const string ParLISTACODPDVREDEVENDA         = "LISTACODPDVREDEVENDA";
        public const string ParRELDISPFINDATAMINEMISSAO     = "RELDISPFINDATAMINEMISSAO";
        public const string ParRELDISPFINSALDOINIPDVPARC    = "RELDISPFINSALDOINIPDVPARC";

        public const string ParPEDIDOVTIDLAYOUTCARTAO = "PEDIDOVTIDLAYOUTCARTAO";
        public const string ParPEDIDOVTEMAILREMETENTE = "PEDIDOVTEMAILREMETENTE";
        public const string ParPEDIDOVTEMAILNOMEREMETENTE = "PEDIDOVTEMAILNOMEREMETENTE";
        public const string ParPEDIDOVTEMAILCOPIA        = "PEDIDOVTEMAILCOPIA";
        public const string ParPEDIDOVTEMAILSMTP         = "PEDIDOVTEMAILSMTP";
        public const string ParPEDIDOVTEMAILUSUARIOAUT   = "PEDIDOVTEMAILUSUARIOAUT";
        public const string ParPEDIDOVTEMAILSENHAAUT     = "PEDIDOVTEMAILSENHAAUT";
        public const string ParPEDIDOVTEMAILFONECONTATO  = "PEDIDOVTEMAILFONECONTATO";

        public const string ParRELVENDAPDVLISTACODLOCDESC = "RELVENDAPDVLISTACODLOCDESC";
        public const string ParRELVENDAPDVPERCPROJECAOCRESC = "RELVENDAPDVPERCPROJECAOCRESC";
        public const string ParLISTACODLOCITGLAYOUT1DESC  = "LISTACODLOCITGLAYOUT1DESC";
        public const string ParSEQREMESSACNAB400ITG   = "SEQREMESSACNAB400ITG";
        public const string ParDATAHORAREMESSACNAB400ITG  = "DATAHORAREMESSACNAB400ITG";
        public const string ParCODBANCOREMESSACNAB400ITG  = "CODBANCOREMESSACNAB400ITG";

        public const int TotalParametros = 33;

        #region Controles

        /// <summary>
        /// Tab container for the parameter groups; Page_Load resets it to the first tab on the
        /// first request only.
        /// </summary>
        protected ASPxPageControl PaginasConfig;
        protected ContentControl ContentControl3;
        protected Label Label18;
        protected DropDownListUtils ddlPais;
        protected ListSearchExtender ListSearchExtender3;
        protected Label Label19;
        protected DropDownListUtils ddlUF;
        protected ListSearchExtender ListSearchExtender1;
        protected ContentControl ContentControl2;
        protected Label Label8;
        protected TextBoxUtils txtRemessaSequenciaBradesco;
        protected Label Label1;
        protected TextBoxUtils txtRemessaSequenciaSicoob;
        protected Label Label41;
        protected TextBoxUtils txtRemessaSequenciaItau;
        protected ContentControl ContentControl4;
        protected Label Label20;
        protected TextBoxUtils txtEmailRemetente;
        protected Label Label21;
        protected TextBoxUtils txtEmailNomeRemetente;
        protected Label Label25;
        protected TextBoxUtils txtEmailCopia;
        protected Label Label22;
        protected TextBoxUtils txtEmailSMTP;
        protected Label Label23;
        protected TextBoxUtils txtEmailUsuarioAut;
        protected Label Label24;
        /// <summary>
        /// Left empty when the page loads. A value typed here replaces the stored password, and an
        /// empty box keeps the one held in EmailsenhaAut.
        /// </summary>
        protected TextBoxUtils txtEmailSenhaAut;
        protected Label Label38;
        protected TextBoxUtils txtEmailFoneContato;
        protected ContentControl ContentControl6;
        protected Label Label27;
        protected TextBoxUtils txtPedidoVTIDCartao;
        protected Label Label31;
        protected TextBoxUtils txtPedidoVTEmailRemetente;
        protected Label Label32;
        protected TextBoxUtils txtPedidoVTNomeRemetente;
        protected Label Label33;
        protected TextBoxUtils txtPedidoVTEmailCopia;
        protected Label Label34;
        protected TextBoxUtils txtPedidoVTEmailSMTP;
        protected Label Label35;
        protected TextBoxUtils txtPedidoVTEmailUsuarioAut;
        protected Label Label36;
        /// <summary>
        /// Behaves like txtEmailSenhaAut, falling back to PedidoVTEmailsenhaAut when left empty.
        /// </summary>
        protected TextBoxUtils txtPedidoVTSenhaAut;
        protected Label Label37;
        protected TextBoxUtils txtPedidoVTEmailFoneContato;
        protected ContentControl ContentControl5;
        protected Label Label26;
        protected TextBoxUtils txtListaCodPDVTerminal;
        protected Label Label28;
        protected TextBoxUtils txtListaCodPDVMTU;
        protected Label Label39;
        protected TextBoxUtils txtListaCodPDVMTUMovel;
        protected Label Label40;
        protected TextBoxUtils txtListaCodPDVMTUFacil;
        protected Label Label42;
        protected TextBoxUtils txtListaCodPDVRedeVenda;
        protected Label Label29;
        protected TextBoxUtils txtRelDispFinancDataMinEmissao;
        protected CalendarExtender CalendarExtender1;
        protected Label Label30;
        protected TextBoxUtils txtRelDispFinancSaldoIniPDVParceiro;
        protected ContentControl ContentControl1;
        protected Label Label2;
        protected TextBoxUtils txtRelVendaPDVCodLocDesc;
        protected Label Label3;
        protected TextBoxUtils txtRelVendaPDVPercProjecaoCrescimento;
        protected ContentControl ContentControl7;
        protected Label Label4;
        protected TextBoxUtils txtListaCodLocItgLayout1;
        protected Label Label5;
        protected TextBoxUtils txtSeqRemessaCNAB400ITG;
        protected Label Label6;
        protected TextBoxUtils txtDataHoraUltRemessaCNAB400ITG;
        protected Label Label7;
        protected TextBoxUtils txtCodBancoRemessaCNAB400ITG;
        protected ASPxButton btnSalvarFechar;
        protected ASPxButton btnFechar;

        #endregion

        /// <summary>
        /// Salvar iterates these member names in declaration order and writes each name verbatim
        /// into NOMEPARAMETRO for new rows. A member with no matching branch in ObtemValorObjeto
        /// yields null there, so Salvar neither inserts nor updates it.
        /// </summary>
        public enum ListaParametros
        {
            REMESSASEQUENCIA,
            REMESSASEQUENCIASICOOB,            
            REMESSASEQUENCIAITAU,            
            PAISPADRAO,
            UFPADRAO,
            EMAILREMETENTE,
            EMAILNOMEREMETENTE,
            EMAILCOPIA,
            EMAILSMTP,
            EMAILUSUARIOAUT,
            EMAILSENHAAUT,
            EMAILFONECONTATO,
            LISTACODPDVTERMINAL,
            LISTACODPDVPARCEIRO,
            LISTACODPDVMTU,
            LISTACODPDVMTUMOVEL,
            LISTACODPDVMTUFACIL,
            LISTACODPDVREDEVENDA,
            RELDISPFINDATAMINEMISSAO,
            RELDISPFINSALDOINIPDVPARC,
            PEDIDOVTIDLAYOUTCARTAO,
            PEDIDOVTEMAILREMETENTE,
            PEDIDOVTEMAILNOMEREMETENTE,
            PEDIDOVTEMAILCOPIA,
            PEDIDOVTEMAILSMTP,
            PEDIDOVTEMAILUSUARIOAUT,
            PEDIDOVTEMAILSENHAAUT,
            PEDIDOVTEMAILFONECONTATO,
            RELVENDAPDVLISTACODLOCDESC,
            RELVENDAPDVPERCPROJECAOCRESC,
            LISTACODLOCITGLAYOUT1DESC,
            SEQREMESSACNAB400ITG,
            DATAHORAREMESSACNAB400ITG,
            CODBANCOREMESSACNAB400ITG
        }      

        #region Propriedades        

        /// <summary>
        /// Holds the rows loaded on the first request across postbacks through the Utilitarios
        /// session helpers. Salvar edits this same table in place, and GetChanges on it decides
        /// what is written.
        /// </summary>
        public DsPARAMETRO.PARAMETRODataTable Parametros
        {
            get { return Utilitarios.GetSession<DsPARAMETRO.PARAMETRODataTable>(Page, "Parametros"); }
            set { Utilitarios.AddSession(Page, "Parametros", value); }
        }
        /// <summary>
        /// Keeps the stored e-mail password outside the text box, so the value is not sent back to
        /// the browser while it is still available to ObtemValorObjeto when the box is left blank.
        /// </summary>
        private string EmailsenhaAut
        {
            get { return Utilitarios.GetSession<string>(Page, "EmailsenhaAut"); }
            set { Utilitarios.AddSession(Page, "EmailsenhaAut", value); }
        }
        /// <summary>
        /// Same role as EmailsenhaAut for the PedidoVT password parameter.
        /// </summary>
        private string PedidoVTEmailsenhaAut
        {
            get { return Utilitarios.GetSession<string>(Page, "PedidoVTEmailsenhaAut"); }
            set { Utilitarios.AddSession(Page, "PedidoVTEmailsenhaAut", value); }
        }

        #endregion
        #region [ Eventos da Página ]
        /// <summary>
        /// Runs only the one-time setup on the first request. Postbacks keep the session table and
        /// the control values as they are, so the user's edits reach Salvar.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = "Parâmetros do Sistema";

            if (!IsPostBack)
            {
                // Clears any table left in session by an earlier visit before it is reloaded or
                // recreated below.
                Parametros = null;

                // Inclusion starts from an empty table, and any other action loads the existing
                // rows for editing.
                if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                {
                    PreparaInclusao();
                }
                else
                {
                    PreparaAlteracao();
                }

                PaginasConfig.ActiveTabIndex = 0;

                ScriptManager.GetCurrent(Page).SetFocus(ddlPais);
            }

        }        

        /// <summary>
        /// Saves and leaves the page; Salvar redirects on its own after a successful write.
        /// </summary>
        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar(true);
        }

        /// <summary>
        /// Returns to the query page without saving, passing the current Id back when the page was
        /// opened with one.
        /// </summary>
        protected void btnFechar_Click(object sender, EventArgs e)
        {
            if (Request.QueryString["Id"] != null)
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
            }
            else
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
            }
        }
        #endregion

        /// <summary>
        /// Maps a parameter name to the current value of its control. The name is upper-cased and
        /// trimmed before it is compared with the constants, so " emailsmtp" resolves to
        /// txtEmailSMTP. Drop-downs return SelectedValue and text boxes return Text. An unknown
        /// name returns null, which Salvar treats as "not edited on this page" and skips.
        /// </summary>
        private string ObtemValorObjeto(string DomPar)
        {
            if (DomPar.ToUpper().Trim() == ParPaisPadrao)
                return ddlPais.SelectedValue;
            else if (DomPar.ToUpper().Trim() == ParUfPadrao)
                return ddlUF.SelectedValue;
            else if (DomPar.ToUpper().Trim() == ParREMESSASEQUENCIA)
                return txtRemessaSequenciaBradesco.Text;
            else if (DomPar.ToUpper().Trim() == ParREMESSASEQUENCIASICOOB)
                return txtRemessaSequenciaSicoob.Text;
            else if (DomPar.ToUpper().Trim() == ParREMESSASEQUENCIAITAU)
                return txtRemessaSequenciaItau.Text;
            else if (DomPar.ToUpper().Trim() == ParEMAILREMETENTE)
                return txtEmailRemetente.Text;
            else if (DomPar.ToUpper().Trim() == ParEMAILNOMEREMETENTE)
                return txtEmailNomeRemetente.Text;
            else if (DomPar.ToUpper().Trim() == ParEMAILCOPIA)
                return txtEmailCopia.Text;
            else if (DomPar.ToUpper().Trim() == ParEMAILSMTP)
                return txtEmailSMTP.Text;
            else if (DomPar.ToUpper().Trim() == ParEMAILUSUARIOAUT)
                return txtEmailUsuarioAut.Text;
            else if (DomPar.ToUpper().Trim() == ParEMAILSENHAAUT)
            {
                // An empty password box falls back to the value kept in session from the load. For
                // example, a stored "abc" with a blank box returns "abc", so Salvar sees no
                // change. A non-empty box always wins, and with neither value the method returns
                // an empty string.
                if (txtEmailSenhaAut.Text != string.Empty)
                    return txtEmailSenhaAut.Text;
                else if (EmailsenhaAut != null)
                    return EmailsenhaAut;
                else
                    return string.Empty;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILFONECONTATO)
                return txtEmailFoneContato.Text;            
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVTERMINAL)
                return txtListaCodPDVTerminal.Text;
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVMTU)
                return txtListaCodPDVMTU.Text;
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVMTUMOVEL)
                return txtListaCodPDVMTUMovel.Text;
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVMTUFACIL)
                return txtListaCodPDVMTUFacil.Text;
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVREDEVENDA)
                return txtListaCodPDVRedeVenda.Text;
            else if (DomPar.ToUpper().Trim() == ParRELDISPFINDATAMINEMISSAO)
                return txtRelDispFinancDataMinEmissao.Text;
            else if (DomPar.ToUpper().Trim() == ParRELDISPFINSALDOINIPDVPARC)
                return txtRelDispFinancSaldoIniPDVParceiro.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTIDLAYOUTCARTAO)
                return txtPedidoVTIDCartao.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILREMETENTE)
                return txtPedidoVTEmailRemetente.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILNOMEREMETENTE)
                return txtPedidoVTNomeRemetente.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILCOPIA)
                return txtPedidoVTEmailCopia.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILSMTP)
                return txtPedidoVTEmailSMTP.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILUSUARIOAUT)
                return txtPedidoVTEmailUsuarioAut.Text;
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILSENHAAUT)
            {
                // Same fallback as the e-mail password: typed text, then the session value, then
                // an empty string.
                if (txtPedidoVTSenhaAut.Text != string.Empty)
                    return txtPedidoVTSenhaAut.Text;
                else if (PedidoVTEmailsenhaAut != null)
                    return PedidoVTEmailsenhaAut;
                else
                    return string.Empty;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILFONECONTATO)
                return txtPedidoVTEmailFoneContato.Text;
            else if (DomPar.ToUpper().Trim() == ParRELVENDAPDVLISTACODLOCDESC)
                return txtRelVendaPDVCodLocDesc.Text;
            else if (DomPar.ToUpper().Trim() == ParRELVENDAPDVPERCPROJECAOCRESC)
                return txtRelVendaPDVPercProjecaoCrescimento.Text;
            else if (DomPar.ToUpper().Trim() == ParLISTACODLOCITGLAYOUT1DESC)
                return txtListaCodLocItgLayout1.Text;
            else if (DomPar.ToUpper().Trim() == ParSEQREMESSACNAB400ITG)
                return txtSeqRemessaCNAB400ITG.Text;
            else if (DomPar.ToUpper().Trim() == ParDATAHORAREMESSACNAB400ITG)
                return txtDataHoraUltRemessaCNAB400ITG.Text;
            else if (DomPar.ToUpper().Trim() == ParCODBANCOREMESSACNAB400ITG)
                return txtCodBancoRemessaCNAB400ITG.Text;

            // Reached for any name without a branch above.
            return null;
        }

        /// <summary>
        /// Reverse of ObtemValorObjeto, used while loading. It writes one stored value into the
        /// control for its name, with the same upper-casing and trimming of the name. A null value
        /// or an unknown name changes nothing.
        /// </summary>
        private void AtribuiValorObjeto(string DomPar, string valor)
        {
            if (DomPar.ToUpper().Trim() == ParPaisPadrao && valor != null)
            {
                // FindByValue guards the selection. A stored country that is not in the loaded
                // list leaves the list's current selection unchanged instead of failing on
                // assignment, which is why CarregaPais must run first.
                ListItem item = ddlPais.Items.FindByValue(valor);

                if (item != null)
                {
                    ddlPais.SelectedValue = item.Value;
                }
            }
            else if (DomPar.ToUpper().Trim() == ParUfPadrao && valor != null)
            {
                // Same guard for the state list, which relies on CarregaUF having already filled
                // the items.
                ListItem item = ddlUF.Items.FindByValue(valor);

                if (item != null)
                {
                    ddlUF.SelectedValue = item.Value;
                }       
            }
            else if (DomPar.ToUpper().Trim() == ParREMESSASEQUENCIA && valor != null)
            {
                txtRemessaSequenciaBradesco.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParREMESSASEQUENCIASICOOB && valor != null)
            {
                txtRemessaSequenciaSicoob.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParREMESSASEQUENCIAITAU && valor != null)
            {
                txtRemessaSequenciaItau.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILREMETENTE && valor != null)
            {
                txtEmailRemetente.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILNOMEREMETENTE && valor != null)
            {
                txtEmailNomeRemetente.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILCOPIA && valor != null)
            {
                txtEmailCopia.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILSMTP && valor != null)
            {
                txtEmailSMTP.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILUSUARIOAUT && valor != null)
            {
                txtEmailUsuarioAut.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILSENHAAUT && valor != null)
            {
                // The password goes to session only, never into the text box, and ObtemValorObjeto
                // reads it back from there.
                EmailsenhaAut = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParEMAILFONECONTATO && valor != null)
            {
                txtEmailFoneContato.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVTERMINAL && valor != null)
            {
                txtListaCodPDVTerminal.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVMTU && valor != null)
            {
                txtListaCodPDVMTU.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVMTUMOVEL && valor != null)
            {
                txtListaCodPDVMTUMovel.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVMTUFACIL && valor != null)
            {
                txtListaCodPDVMTUFacil.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParLISTACODPDVREDEVENDA && valor != null)
            {
                txtListaCodPDVRedeVenda.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParRELDISPFINDATAMINEMISSAO && valor != null)
            {
                txtRelDispFinancDataMinEmissao.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParRELDISPFINSALDOINIPDVPARC && valor != null)
            {
                txtRelDispFinancSaldoIniPDVParceiro.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTIDLAYOUTCARTAO && valor != null)
            {
                txtPedidoVTIDCartao.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILREMETENTE && valor != null)
            {
                txtPedidoVTEmailRemetente.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILNOMEREMETENTE && valor != null)
            {
                txtPedidoVTNomeRemetente.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILCOPIA && valor != null)
            {
                txtPedidoVTEmailCopia.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILSMTP && valor != null)
            {
                txtPedidoVTEmailSMTP.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILUSUARIOAUT && valor != null)
            {
                txtPedidoVTEmailUsuarioAut.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILSENHAAUT && valor != null)
            {
                // Session-only storage, like EmailsenhaAut.
                PedidoVTEmailsenhaAut = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParPEDIDOVTEMAILFONECONTATO && valor != null)
            {
                txtPedidoVTEmailFoneContato.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParRELVENDAPDVLISTACODLOCDESC && valor != null)
            {
                txtRelVendaPDVCodLocDesc.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParRELVENDAPDVPERCPROJECAOCRESC && valor != null)
            {
                txtRelVendaPDVPercProjecaoCrescimento.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParLISTACODLOCITGLAYOUT1DESC && valor != null)
            {
                txtListaCodLocItgLayout1.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParSEQREMESSACNAB400ITG && valor != null)
            {
                txtSeqRemessaCNAB400ITG.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParDATAHORAREMESSACNAB400ITG && valor != null)
            {
                txtDataHoraUltRemessaCNAB400ITG.Text = valor;
            }
            else if (DomPar.ToUpper().Trim() == ParCODBANCOREMESSACNAB400ITG && valor != null)
            {
                txtCodBancoRemessaCNAB400ITG.Text = valor;
            }

        }

        /// <summary>
        /// Edit mode. It fills both drop-downs first, because AtribuiValorObjeto selects by
        /// existing item values, then reads the company's rows and pushes each value into its
        /// control. Any exception is shown as an alert instead of breaking the page, leaving the
        /// controls partly filled.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                // Passing null as the situation filter, unlike the "1" used by PreparaInclusao, so
                // the list is not narrowed the same way.
                CarregaPais(null);
                CarregaUF();

                PARAMETRO par = new PARAMETRO();

                // Rows are filtered by company, module "VT" and group "VTMANAGER", with the
                // remaining filters left null.
                Parametros = par.GetParametro(IdEmpresaLogada.ToString(), SiglaModuloPadrao, null, ParNomeGrupo, null, null);

                for (int i = 0; i <= Parametros.Rows.Count - 1; ++i)
                {
                    // A database null arrives as DBNull rather than null, so it passes this test,
                    // and its ToString yields an empty string for the control.
                    if (Parametros[i]["VALORPARAMETRO"] != null)
                    {
                        AtribuiValorObjeto(Parametros[i].NOMEPARAMETRO, Parametros[i]["VALORPARAMETRO"].ToString());
                    }
                }

                ScriptManager.GetCurrent(Page).SetFocus(ddlUF.ClientID);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(ddlPais, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Insert mode. It fills the lists and starts an empty typed table, so every filled field
        /// becomes a new row in Salvar.
        /// </summary>
        private void PreparaInclusao()
        {
            CarregaUF();
            // The "1" is passed to GetListaPaises as its situation filter.
            CarregaPais("1");
            Parametros = new DsPARAMETRO.PARAMETRODataTable();
            Utilitarios.PreparaInclusao(Page);
        }

        /// <summary>
        /// Validates required fields, merges the control values into the session table, then
        /// persists only the changed rows. On any database error it shows an alert and stays on the
        /// page, and on success it redirects. The fechar argument is not read in the body, so every
        /// successful save redirects.
        /// </summary>
        private void Salvar(bool fechar)
        {
            string mensagem = Utilitarios.ValidaPreenchimento(Page);

            // Utilitarios.ValidaPreenchimento returns an empty string when everything is filled
            // in; any other text is shown and nothing is saved.
            if (mensagem != string.Empty)
            {
                Utilitarios.Alerta(ddlPais, mensagem);
            
                return;
            }

            // Temporary negative IDs for rows that are not yet in the database. The first missing
            // name gets -100 and the next -99. The counter also advances for missing names whose
            // field is empty, so the IDs assigned can skip numbers.
            int index = -100;

            foreach (string nomeparametro in Enum.GetNames(typeof(ListaParametros)))
            {
                // Enum names contain no quotes, so building the filter by concatenation always
                // produces a well-formed expression.
                DataRow[] par = Parametros.Select("NOMEPARAMETRO = '" + nomeparametro + "'");

                // No existing row means an insert, and it is made only when the control holds a
                // non-empty value.
                if (par.Length == 0)
                {
                    // Inclusão

                    if (ObtemValorObjeto(nomeparametro) != null && ObtemValorObjeto(nomeparametro) != string.Empty)
                    {
                        DsPARAMETRO.PARAMETRORow linha = Parametros.NewPARAMETRORow();

                        linha["IDEMPRESA"] = IdEmpresaLogada.ToString();
                        linha["SIGLA"] = SiglaModuloPadrao;
                        linha["IDPARAMETRO"] = index;
                        linha["GRUPOPARAMETRO"] = ParNomeGrupo;
                        linha["NOMEPARAMETRO"] = nomeparametro;
                        linha["VALORPARAMETRO"] = ObtemValorObjeto(nomeparametro);
                        // The year column is stamped from the server clock at save time.
                        linha["ANO"] = DateTime.Now.Year;

                        Parametros.AddPARAMETRORow(linha);
                    }

                    index = index + 1;
                }
                else
                {
                    // Alteração

                    if (ObtemValorObjeto(nomeparametro) != null && !par[0]["VALORPARAMETRO"].ToString().Equals(ObtemValorObjeto(nomeparametro)))
                    {
                       
                        par[0]["VALORPARAMETRO"] = ObtemValorObjeto(nomeparametro);                        

                        // Feeds the row's own values back through LoadDataRow with acceptChanges
                        // false, so the row stays marked as changed and is picked up by GetChanges
                        // below.
                        Parametros.BeginLoadData();
                        Parametros.LoadDataRow(par[0].ItemArray, false);
                        Parametros.EndLoadData();

                    }
                }
            }

            try
            {

                // All database work uses one connection and one transaction, so the audit settings
                // and the writes share a session.
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction trans = null;

                    try
                    {
                        conn.Open();

                        // Seta dados de login e outros para trigger de auditoria
                        ControleAcesso.Classes.Auditoria.AUDITORIA audit = new ControleAcesso.Classes.Auditoria.AUDITORIA();

                        // Audit context is set on the open connection before the transaction
                        // begins, so triggers fired by the writes below can read it.
                        audit.SetarParametrosAuditoria(IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModuloPadrao, Request.UserHostName, Request.Url.ToString(), "s", conn, 3);

                        trans = conn.BeginTransaction();

                        // Only added or modified rows are sent; when nothing changed the
                        // transaction commits with no writes.
                        if (Parametros.GetChanges() != null)
                            Utilitarios.Gravar(Parametros.GetChanges(), conn, trans);

                        trans.Commit();
                    }
                    catch
                    {
                        // A failure before BeginTransaction leaves trans null, so there is nothing
                        // to roll back. Rethrowing hands the error to the outer catch for display.
                        if (trans != null)
                            trans.Rollback();

                        throw;
                    }
                }

            }
            catch (Exception ex)
            {
                // After a failed save the session table still carries the rows added in memory. On
                // a retry the Select above finds them and takes the update path, while GetChanges
                // still reports them as added.
                Utilitarios.Alerta(ddlPais, Utilitarios.MensagemErro(ex));

                return;
            }

            // Atualiza masterPage
            ((Cadastro)Master).Salvo = null;
            // Only reached after a commit; the query string carries no Id here, unlike btnFechar.
            Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
        }

        #region [ Carga de DropDownLists ]
        /// <summary>
        /// Reloads the country list from scratch, with situacao passed straight through as the
        /// third filter of GetListaPaises.
        /// </summary>
        private void CarregaPais(string situacao)
        {
            PAIS pais = new PAIS();

            ddlPais.Items.Clear();
            ddlPais.Items.AddRange(pais.GetListaPaises(null, null, situacao));

        }

        /// <summary>
        /// Fills the state list from the UF domain, clearing it first so repeated calls do not
        /// duplicate items.
        /// </summary>
        private void CarregaUF()
        {
            ddlUF.Items.Clear();
            ddlUF.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.DomUF));
        }
        #endregion
    }
}
