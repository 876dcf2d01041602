// Configuracoes' domains: the fixed value lists the pages load (states, shifts, phone types, ...) and the codes they compare.
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace Configuracoes.Classes
{
    public static class Dominio
    {
        public enum Dominios
        {
            DomUF, EscUF, DomTipoEndereco, DomTipoEnderecoEletronico, DomTipoTelefone, DomTipoCursoSuperior, DomGrauAcademico,
            DomTurnoEscolar, DomEsferaGoverno
        }

        public enum DomOrgaoEmissorRG { SSP = 1, SJ = 2 }

        public enum DomOrigemCadastroEscLocal { Sistema_VTManager = 1 }

        public enum DomOrigemCadastroPessoa { Sistema_VTManager = 1 }

        // codes of the lists below (DomTipoTelefone, DomTipoEnderecoEletronico)
        public enum DomTipoTelefone { CELULAR = 1, COMERCIAL = 2 }

        public enum DomTipoEnderecoEletronico { EMAIL = 2 }

        private static readonly string[] UFs =
        {
            "AC", "AL", "AM", "AP", "BA", "CE", "DF", "ES", "GO", "MA", "MG", "MS", "MT", "PA", "PB", "PE", "PI", "PR",
            "RJ", "RN", "RO", "RR", "RS", "SC", "SE", "SP", "TO"
        };

        // Value = the code stored in the column, Text = what the pages show (the lists for required drop-downs start blank).
        public static ListItem[] GetDominio(Dominios dominio)
        {
            switch (dominio)
            {
                case Dominios.DomUF:
                case Dominios.EscUF:                        // ConfirmEscPreCadastro checks the optional UFs against it: blank is valid
                    return Siglas(true);
                case Dominios.DomTipoEndereco:
                    return Lista(false, "RESIDENCIAL", "COMERCIAL", "CORRESPONDÊNCIA");
                case Dominios.DomTipoEnderecoEletronico:    // as PESSOAENDERECOELETRONICO's SQL names them
                    return Lista(false, "HOMEPAGE", "EMAIL");
                case Dominios.DomTipoTelefone:              // as PESSOATELEFONE's SQL names them
                    return Lista(false, "CELULAR", "COMERCIAL", "FAX", "RESIDENCIAL");
                case Dominios.DomTipoCursoSuperior:         // as ESCSERIE's SQL names them
                    return Lista(true, "EXTENSÃO", "GRADUAÇÃO", "SEQUENCIAL");
                case Dominios.DomGrauAcademico:
                    return Lista(true, "BACHARELADO", "LICENCIATURA", "TECNOLOGO");
                case Dominios.DomTurnoEscolar:              // as the database's GETTURNOESCOLAR names them
                    return Lista(true, "MATUTINO", "VESPERTINO", "NOTURNO", "INTEGRAL");
                default:                                    // as ESCLOCAL's SQL names them (DESCRICAOESFERA)
                    return Lista(false, "MUNICIPAL", "ESTADUAL", "FEDERAL", "PARTICULAR");
            }
        }

        // Codes 1, 2, ... in the order given.
        private static ListItem[] Lista(bool vazio, params string[] textos)
        {
            List<ListItem> lista = new List<ListItem>();
            if (vazio)
                lista.Add(new ListItem("", ""));
            for (int i = 0; i < textos.Length; i++)
                lista.Add(new ListItem(textos[i], (i + 1).ToString()));
            return lista.ToArray();
        }

        private static ListItem[] Siglas(bool vazio)
        {
            List<ListItem> lista = new List<ListItem>();
            if (vazio)
                lista.Add(new ListItem("", ""));
            foreach (string uf in UFs)
                lista.Add(new ListItem(uf, uf));
            return lista.ToArray();
        }
    }
}
