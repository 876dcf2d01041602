// ControleAcesso's domains: the audited functionalities of each module (the int a page sends as Func to the history popup
// is the int its data class passes to AUDITORIA.SetarParametrosAuditoria[Oracle]).
using System.Web.UI.WebControls;

namespace ControleAcesso.Classes
{
    /// <summary>
    /// The numbers here are what AUDITORIA stores in IDFUNCIONALIDADE and filters on, and
    /// GetDominio turns them into the list a page shows.
    /// </summary>
    public static class DominioCA
    {
        /// <summary>
        /// Picks the list GetDominio returns: CA and VT have their own cases, while CF, ESCOLAR and
        /// any other value share the default list.
        /// </summary>
        public enum Dominios { FuncionalidadeModuloCA, FuncionalidadeModuloCF, FuncionalidadeModuloESCOLAR, FuncionalidadeModuloVT }

        public enum DomFuncionalidadeModuloCA { Usuario = 1 }

        public enum DomFuncionalidadeModuloVT { SolicitacaoVT = 1 }

        /// <summary>
        /// Names that share a number are one value to the database: Municipio and
        /// FormacaoTurmaAluno are both 2, Turma and Turmas 10, TurmaHor and TurmasHorario 11. A
        /// history search by any of them returns the rows of all.
        /// </summary>
        public enum DomFuncionalidadeModuloCF
        {
            Pais = 1,
            Municipio = 2,
            FormacaoTurmaAluno = 2,      // Enturmacao passes 2
            CADNIVELENSINO = 4,
            Auditoria = 5,               // CadEscModalidade: ESCMODALIDADE passes 5
            SÉRIES_CURSOS = 6,
            /// <summary>
            /// AUDITORIA.Filtrar sends searches for 13, 14 and 15 here, each with its own table.
            /// </summary>
            CF_ESCOLA = 7,
            SeriesCursosInstEnsino = 8,
            EscTemplateHor = 9,
            Turma = 10,
            Turmas = 10,
            TurmaHor = 11,
            TurmasHorario = 11,
            InstituicoesEnsino = 12,
            /// <summary>
            /// These three are the keys of AUDITORIA.TabelasEscola.
            /// </summary>
            CF_ENDERECO = 13,
            CF_TELEFONE = 14,
            CF_EMAIL_HOMEPAGE = 15,
            DadosGeraisCad_Read = 21,    // MENSAGEMGRUPO.Gravar
            UsuariosCad_Read = 22,       // MENSAGEMGRUPO destinatarios
            Mensagem = 23,
            CadMensagem = 24             // MENSAGEM destinatarios
        }

        /// <summary>
        /// Each Value is the enum's number as text, for example "14" for CF_TELEFONE, and no blank
        /// item is added. In the default list "Municípios" and "Formação de Turmas (Enturmação)"
        /// both carry "2".
        /// </summary>
        public static ListItem[] GetDominio(Dominios dominio)
        {
            switch (dominio)
            {
                case Dominios.FuncionalidadeModuloCA:
                    return new[] { Item("Usuários", DomFuncionalidadeModuloCA.Usuario) };
                case Dominios.FuncionalidadeModuloVT:
                    return new[] { Item("Solicitação de Vale Transporte", DomFuncionalidadeModuloVT.SolicitacaoVT) };
                default:
                    // the Escolar module (ES) audits the same functionalities as Configuracoes (CF)
                    return new[]
                    {
                        Item("Países", DomFuncionalidadeModuloCF.Pais),
                        Item("Municípios", DomFuncionalidadeModuloCF.Municipio),
                        Item("Formação de Turmas (Enturmação)", DomFuncionalidadeModuloCF.FormacaoTurmaAluno),
                        Item("Níveis de Ensino", DomFuncionalidadeModuloCF.CADNIVELENSINO),
                        Item("Modalidades de Ensino", DomFuncionalidadeModuloCF.Auditoria),
                        Item("Séries/Cursos", DomFuncionalidadeModuloCF.SÉRIES_CURSOS),
                        Item("Instituições de Ensino - Informações Gerais", DomFuncionalidadeModuloCF.CF_ESCOLA),
                        Item("Séries/Cursos da Instituição de Ensino", DomFuncionalidadeModuloCF.SeriesCursosInstEnsino),
                        Item("Templates de Horários", DomFuncionalidadeModuloCF.EscTemplateHor),
                        Item("Turmas", DomFuncionalidadeModuloCF.Turma),
                        Item("Horários de Turmas", DomFuncionalidadeModuloCF.TurmaHor),
                        Item("Usuários da Instituição de Ensino", DomFuncionalidadeModuloCF.InstituicoesEnsino),
                        Item("Instituições de Ensino - Endereços", DomFuncionalidadeModuloCF.CF_ENDERECO),
                        Item("Instituições de Ensino - Telefones", DomFuncionalidadeModuloCF.CF_TELEFONE),
                        Item("Instituições de Ensino - Emails/Home-Page", DomFuncionalidadeModuloCF.CF_EMAIL_HOMEPAGE),
                        Item("Grupos de Mensagens", DomFuncionalidadeModuloCF.DadosGeraisCad_Read),
                        Item("Usuários dos Grupos de Mensagens", DomFuncionalidadeModuloCF.UsuariosCad_Read),
                        Item("Mensagens", DomFuncionalidadeModuloCF.Mensagem),
                        Item("Destinatários de Mensagens", DomFuncionalidadeModuloCF.CadMensagem)
                    };
            }
        }

        /// <summary>
        /// valor is boxed as object so one helper takes members of all three enums; Convert.ToInt32
        /// reads the number, so Mensagem gives "23".
        /// </summary>
        private static ListItem Item(string texto, object valor)
        {
            return new ListItem(texto, System.Convert.ToInt32(valor).ToString());
        }
    }
}
