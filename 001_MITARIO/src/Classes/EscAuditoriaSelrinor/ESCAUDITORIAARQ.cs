/*
 * Validates an uploaded semicolon-separated text file of student records, imports it as an audit,
 * and provides the queries that read those audits back. ProcessarArquivo runs its checks in order:
 * extension, name pattern, line types, provider code in the name, provider code in the header, and
 * already-imported file. Each check returns a message string on the first failure. On success it
 * opens an Oracle transaction: SalvarArquivo stores the header row, and ProcessarDetalheArquivo
 * turns each line starting with 'D' into a detail row. Enrollments for the provider and year are
 * loaded once by GetMatricula and matched in memory by ValidarMatricula. The uploaded stream is
 * read by several StreamReaders, so its position is reset to zero before each reread. The Get
 * methods build column lists, joins and filter descriptors for Utils.Classes.READ.Pesquisar.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OracleClient;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;

namespace Escolar.Classes.EscAuditoriaSelrinor
{
    /// <summary>
    /// Declares no fields; every method creates its own objects, so an instance carries no state
    /// from one call to the next.
    /// </summary>
    public class ESCAUDITORIAARQ
    {
        //METODO PARA CHAMAR TODOS OUTROS METODOS NECESSÁRIOS PARA PROCESSAMENTO DO AQUIVO:
        public string ProcessarArquivo(HttpPostedFile arquivo, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
        {
            // Any exception that reaches this level is replaced by a new Exception that carries
            // only the message. This includes one rethrown after the rollback.
            try
            {
                // Stays empty on success, so the caller gets an empty string when the import
                // finished and a message when a check refused the file.
                string erro = string.Empty;

                #region VALIDAÇÕES NECESSÁRIAS ANTES DE FAZER O PROCESSAMENTO DO ARQUIVO

                //VALIDANDO SE O ARQUIVO FOI ENVIADO COM O FORMATO CORRETO:
                if (!arquivo.FileName.Contains(".txt"))
                {
                    // Contains is case-sensitive, so a name with '.TXT' is refused here. Later
                    // steps also strip the exact text '.txt' before splitting the name.
                    erro = "Formato do Arquivo Selecionado não Permitido !";
                    return erro;
                }

                //VALIDANDO O NOME DO ARQUIVO: nome do arquivo = idprovider separado pelo caractere underline + data (aaaammdd) + separador + hora(hhmmss)
                if (!ValidarNomeArquivo(arquivo.FileName))
                {
                    // Passing this check guarantees exactly three underscore-separated parts, with
                    // an eight-digit date part and a six-digit time part. That keeps the Substring
                    // offsets used later in this method in range.
                    erro = "O nome do arquivo é inválido ! O nome do arquivo deve conter: identificação do provider + data de processamento (aaaammdd) + hora de processamento (hhmmss), separados pelo caractere _. Exemplo: 3778_20110131_170845.txt";
                    return erro;
                }

                //VALIDANDO O CONTEÚDO DO ARQUIVO: apenas linha de cabeçalho (com tipo C) e linha de detalhe (com tipo D):
                if (!ValidarConteudoArquivo(arquivo.InputStream))
                {
                    // Only the first two lines are inspected here. Later lines of any other type
                    // are not rejected; the import loop skips them.
                    erro = "O Conteúdo do arquivo é inválido. Verificar!";
                    return erro;
                }

                //VALIDANDO O CÓDIGO DA INSTITUIÇÃO DE ENSINO INFORMADA NO NOME DO ARQUIVO: é o mesmo existente no campo ESCLOCAL.IDINTEGRACAO?
                if (!ValidarCodigoProviderNomeArquivo(arquivo.FileName))
                {
                    // Runs the same location lookup, with the same provider code and arguments,
                    // that later supplies the school year and SalvarArquivo's row. While the data
                    // is unchanged, their [0] index therefore finds a row.
                    erro = "O código da instituição de ensino informada no nome do arquivo não corresponde a uma instituição de ensino ativa no sistema. Verificar !";
                    return erro;
                }

                //VALIDANDO O CÓDIGO DA INSTITUIÇÃO DE ENSINO INFORMADA NA LINHA CABEÇALHO DO ARQUIVO: é o mesmo daquele informado no nome do arquivo?
                arquivo.InputStream.Position = 0;
                // The position reset just before this check is needed because the StreamReader in
                // ValidarConteudoArquivo buffered ahead, leaving the stream past the header.
                if (!ValidarCodigoProviderArquivo(arquivo.InputStream, arquivo.FileName))
                {
                    erro = "O código da instituição de ensino informada na linha cabeçalho do arquivo não é o mesmo do nome do arquivo. Verificar !";
                    return erro;
                }
                // Rewinds again because ValidarCodigoProviderArquivo's reader also advanced the
                // stream, and the import reader must start at the header line.
                arquivo.InputStream.Position = 0;                 

                #endregion

                #region VALIDAÇÕES NECESSÁRIAS ANTES DE PROCESSAR O ARQUIVO

                // Removing '.txt' first keeps the extension out of the third part. A name of the
                // form P_YYYYMMDD_HHMMSS.txt gives the provider code, the date digits and the time
                // digits.
                string[] nomeArquivo = arquivo.FileName.Replace(".txt", "").Split('_');
                string codProvider = nomeArquivo[0];
                // Reorders the digits into dd/MM/yyyy HH:mm:ss text. Characters 6-7 of the date
                // part become the day, 4-5 the month and 0-3 the year, and a time part 170845
                // becomes 17:08:45. GetEscAuditoriaSelrinor reads this text with the matching
                // 'DD/MM/YYYY HH24:MI:SS' mask, and Convert.ToDateTime reads it for the header
                // row.
                string dataSistemaOrigem = nomeArquivo[1].Substring(6, 2) + "/" + nomeArquivo[1].Substring(4, 2) + "/" + nomeArquivo[1].Substring(0, 4) + " " + nomeArquivo[2].Substring(0, 2) + ":" + nomeArquivo[2].Substring(2, 2) + ":" + nomeArquivo[2].Substring(4, 2);
                // Takes the school year from the first location row for the provider.
                // SalvarArquivo reads it again later and overwrites this variable through ref.
                string anoLetivo = new Configuracoes.Classes.EscLocal.ESCLOCAL().GetEscLocal(null, null, null, null, null, null, codProvider, "1", "P.NOMEPESSOA")[0].ANOLETIVOVIGENTE.ToString();

                //VALIDANDO SE O ARQUIVO JÁ FOI PROCESSADO:
                DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable dtAuditoria = new DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable();
                // Passing the file's date-time as both ends of the range matches audits whose
                // DATAARQUIVO equals it exactly, for this provider and year. Any row means a file
                // with the same provider and timestamp was already imported.
                dtAuditoria = GetEscAuditoriaSelrinor(null, anoLetivo, null, codProvider, null, dataSistemaOrigem, dataSistemaOrigem);
                if (dtAuditoria != null && dtAuditoria.Rows.Count > 0)
                {
                    erro = "O arquivo selecionado já foi processado!";
                    return erro;
                }
                #endregion

                #region PROCESSAR ARQUIVO

                // The header and detail writes share this connection and transaction, so a failure
                // on any line leaves neither stored. The enrollment query goes through Pesquisar
                // with its own connection string, outside this transaction.
                using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction tran = null;
                    try
                    {
                        cnx.Open();
                        tran = cnx.BeginTransaction();

                        StreamReader sr = new StreamReader(arquivo.InputStream);
                        // The header is read only to be stored verbatim on the audit row; its
                        // fields were already checked before the transaction.
                        string linhaCabecalho = sr.ReadLine();

                        //SALVAR DADOS DO ARQUIVO:
                        decimal idAuditoria = SalvarArquivo(arquivo.FileName.Replace(".txt", ""), codProvider, Convert.ToDateTime(dataSistemaOrigem), linhaCabecalho, cnx, tran, idEmpresaLogada, idUsuarioLogado, siglaModulo, userHostName, url, ref anoLetivo);

                        //OBSERVAÇÃO: SOMENTE É REALIZADA A CONSULTA ORIGINAL E DEPOIS VERIFICA AS OCORRENCIAS NO DATATABLE PARA EVITAR MUITOS ACESSOS AO BANCO DE DADOS:
                        DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable dtMatricula = new DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable();
                        // Only the provider and year are passed, so the table holds every
                        // enrollment of that provider's classes for the year. Each detail line is
                        // then matched against it without another database call.
                        dtMatricula = GetMatricula(null, null, null, null, codProvider, anoLetivo);

                        DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable dtSelrinorDet = new DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable();

                        string linhaDetalhe = sr.ReadLine();
                        int numeroLinha = 2;
                        string detalhe;
                        while (linhaDetalhe != null)
                        {
                            string[] campoDetalhe = linhaDetalhe.Split(';');
                            // The length guard keeps Substring from throwing on blank lines; those
                            // yield an empty type. Only lines whose first character is 'D' produce
                            // a row, while all lines are still counted.
                            detalhe = linhaDetalhe.Length > 0 ? linhaDetalhe.Substring(0, 1) : string.Empty;
                            if (detalhe == "D")
                            {
                                //PROCESSAR LINHA DETALHE:
                                ProcessarDetalheArquivo(dtMatricula, ref dtSelrinorDet, idAuditoria, anoLetivo, numeroLinha, linhaDetalhe, campoDetalhe, codProvider);
                            }
                            linhaDetalhe = sr.ReadLine();
                            numeroLinha = numeroLinha + 1;
                        }

                        // All detail rows are written in one call after the loop, in the same
                        // transaction as the header row, and only then is the transaction
                        // committed.
                        Utils.Classes.Utilitarios.Gravar(dtSelrinorDet, cnx, tran);

                        tran.Commit();
                    }
                    catch
                    {
                        // tran is still null if Open or BeginTransaction failed, and then there is
                        // nothing to roll back.
                        if (tran != null)
                            tran.Rollback();
                        throw;
                    }
                }
                #endregion

                return erro;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA PROCESSAR LINHA DETALHE DO ARQUIVO:
        public void ProcessarDetalheArquivo(DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable dtMatricula, ref DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable dtdetalhes, decimal idAuditoria, string anoLetivo, int numeroLinha, string linhaDetalhe, string[] detalhe, string codProvider)
        {
            try
            {
                // Builds one detail row and appends it to dtdetalhes; the rows reach the database
                // only when ProcessarArquivo writes the whole table. dtdetalhes is passed by ref,
                // but only rows are added, so the caller's table is the one that grows.
                DsESCAUDITORIAARQ.ESCAUDITORIAARQDETRow linha = dtdetalhes.NewESCAUDITORIAARQDETRow();
                decimal idMatricula = new decimal();

                // IDMATRICULA starts null and is filled only when ValidarMatricula returns a
                // nonzero id, so rejected and unmatched lines store no enrollment id.
                linha.SetIDMATRICULANull();

                //VALIDAR LINHA DETALHE:
                string erro = ValidarDetalhe(detalhe);

                //SE ERRO NÃO FOR STRING.EMPTY, O REGISTRO DA LINHA DETALHE VAI TER STATUS DE NÃO LOCALIZADO E VAI TER AS MENSAGENS DE ERRO CORRESPONDENTE. CASO CONTRÁRIO, O STATUS VAI SER LOCALIZADO ENCONTRADO E AS MENSAGENS VAI SER PROCESSADA COM SUCESSO OU IDMATRICULA ENCONTRADO NO BANCO MAS SEM OS DADOS COMPLETOS PARA LOCALIZAÇÃO:
                if (erro == string.Empty)
                {
                    // This default text is replaced only when ValidarMatricula reports more than
                    // one candidate enrollment.
                    erro = "Processada com sucesso";

                    //VALIDAR MATRICULA:
                    idMatricula = ValidarMatricula(dtMatricula, detalhe[1], detalhe[2], detalhe[3], detalhe[4], codProvider, anoLetivo, ref erro);
                    // Zero means no single enrollment was chosen.
                    if (idMatricula != 0)
                    {
                        linha.IDMATRICULA = idMatricula;
                    }

                    linha.NOMEALUNO = detalhe[1];
                    // ValidarDetalhe accepts only a birth date of exactly eight characters that
                    // parses, so this ddMMyyyy text can always be cut into dd/MM/yyyy.
                    linha.DATANASC = detalhe[2].Substring(0, 2) + "/" + detalhe[2].Substring(2, 2) + "/" + detalhe[2].Substring(4, 4);
                    linha.CODMATRICULA = detalhe[3];
                    linha.NOMEMAE = detalhe[4];
                    // STATUS 1 marks lines whose fields passed ValidarDetalhe, whatever the
                    // enrollment match turned out to be.
                    linha.STATUS = 1;
                }
                else
                {
                    // Rejected lines keep only the raw text and the validation message; the parsed
                    // columns are set to null.
                    linha.STATUS = 0;
                    linha.SetNOMEALUNONull();
                    linha.SetDATANASCNull();
                    linha.SetCODMATRICULANull();
                    linha.SetNOMEMAENull();
                }

                linha.IDAUDITORIA = idAuditoria;
                // The physical line number from the file, taken from the counter in
                // ProcessarArquivo.
                linha.IDLINHADET = Convert.ToDecimal(numeroLinha);
                linha.ERRO = erro;
                linha.LINHADETALHE = linhaDetalhe;

                dtdetalhes.AddESCAUDITORIAARQDETRow(linha);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA VALIDAR O CONTEÚDO DO ARQUIVO: apenas linha de cabeçalho (com tipo C) e linha de detalhe (com tipo D)
        private bool ValidarConteudoArquivo(Stream arquivo)
        {
            try
            {
                // The reader is left undisposed because disposing a StreamReader closes the
                // underlying stream, and later checks and the import read this stream again.
                StreamReader sr = new StreamReader(arquivo);
                string linhaCabecalho = string.Empty;
                string linhaDetalhe = string.Empty;

                linhaCabecalho = sr.ReadLine();
                linhaDetalhe = sr.ReadLine();
                // Both lines must exist and be non-empty, so a file with only a header, or with a
                // blank second line, is refused.
                if (!string.IsNullOrEmpty(linhaCabecalho) && !string.IsNullOrEmpty(linhaDetalhe))
                {
                    string[] campoCabecalho = linhaCabecalho.Split(';');
                    string[] campoDetalhe = linhaDetalhe.Split(';');

                    // Split always returns at least one element, so index 0 is in range. The whole
                    // first field must equal the letter, so 'DX;...' fails here.
                    if (campoCabecalho[0] == "C" && campoDetalhe[0] == "D")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA VALIDAR O CÓDIGO DO PROVIDER INFORMADO NA LINHA CABEÇALHO COM O CÓDIGO DO PROVIDER INFORMADO NO NOME DO ARQUIVO:       
        private bool ValidarCodigoProviderArquivo(Stream arquivo, string nomeArquivo)
        {
            try
            {
                // The name is split without removing '.txt'. Only the first part, the provider
                // code, is used, so the extension does not affect the comparison.
                string[] fileName = nomeArquivo.Split('_');

                // Reads from the current position, which ProcessarArquivo resets to 0 just before
                // this call, so ReadLine returns the header.
                StreamReader sr = new StreamReader(arquivo);
                string linhaCabecalho = string.Empty;
                linhaCabecalho = sr.ReadLine();

                // The header is non-empty here because ValidarConteudoArquivo already required it.
                // A header without ';' has no index 1, and the resulting exception reaches the
                // caller through the catch below instead of producing false.
                string[] campoCabecalho = linhaCabecalho.Split(';');

                //se tipo = c e codprovider cabeçalho igual ao nome do arquivo: ok !
                if (campoCabecalho[0] == "C" && fileName[0] == campoCabecalho[1])
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA VALIDAR O CÓDIGO DO PROVIDER INFORMADO NO NOME DO ARQUIVO:
        private bool ValidarCodigoProviderNomeArquivo(string nomeArquivo)
        {
            try
            {
                string[] fileName = nomeArquivo.Split('_');

                Configuracoes.Classes.EscLocal.ESCLOCAL bcLocal = new Configuracoes.Classes.EscLocal.ESCLOCAL();
                Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable dtLocal = new Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable();
                // Any returned row counts as a match; the provider code is the part of the name
                // before the first underscore.
                dtLocal = bcLocal.GetEscLocal(null, null, null, null, null, null, fileName[0], "1", "P.NOMEPESSOA");
                if (dtLocal != null && dtLocal.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA VALIDAR O NOME DO ARQUIVO:
        private bool ValidarNomeArquivo(string nomeArquivo)
        {
            try
            {
                // P_YYYYMMDD_HHMMSS.txt gives three parts. A name with an extra underscore gives
                // four parts and fails.
                string[] fileName = nomeArquivo.Replace(".txt", "").Split('_');

                if (fileName.Length == 3)
                {
                    try
                    {
                        //convertendo para ver se tem caracteres diferente de numéricos:
                        Convert.ToInt32(fileName[0]);
                        // Int32 conversion rejects non-digit text, and the failure lands in the
                        // catch that returns false. An eight-digit date part stays below the int
                        // maximum, so a valid date does not overflow.
                        Convert.ToInt32(fileName[1]);
                        Convert.ToInt32(fileName[2]);

                        // The length checks guarantee that the Substring offsets here and in
                        // ProcessarArquivo stay in range.
                        if (fileName[1].Length != 8)
                        {
                            return false;
                        }
                        if (fileName[2].Length != 6)
                        {
                            return false;
                        }
                        //convertendo para ver se a data e hora são válidas:
                        try
                        {
                            // Builds the same dd/MM/yyyy HH:mm:ss text that ProcessarArquivo uses.
                            // DateTime.Parse reads it with the current culture, so an impossible
                            // value such as 25 in the hour field lands in the catch and fails the
                            // name.
                            DateTime dataConvertida = DateTime.Parse(fileName[1].Substring(6, 2) + "/" + fileName[1].Substring(4, 2) + "/" + fileName[1].Substring(0, 4) + " " + fileName[2].Substring(0, 2) + ":" + fileName[2].Substring(2, 2) + ":" + fileName[2].Substring(4, 2));
                        }
                        catch
                        {
                            return false;
                        }

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA VALIDAR A MATRICULA >>> a partir do DataTable obtido pelo select geral, faz a validação no DataTable para evitar muitos acessos ao banco
        private decimal ValidarMatricula(DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable dtMatricula, string nomeAluno, string dataNascimento, string codMatricula, string nomeMae, string codProvider, string anoLetivo, ref string erro)
        {
            // Returns 0 when no single enrollment is found. erro is changed only when a narrowing
            // step still leaves more than one row.
            decimal idMatricula = new decimal();
            var ocorrencia = new DataRow[] { };
            // DataTable.Select takes string literals in single quotes. Apostrophes in the names
            // become spaces, so such names are compared with a space in that position. The
            // enrollment code has its apostrophes doubled, which Select reads as one literal
            // quote.
            nomeAluno = nomeAluno.Replace("'", " ");
            nomeMae = nomeMae.Replace("'", " ");
            codMatricula = codMatricula.Replace("'", "''");

            //1ªetapa seleciona tudo que tem a mesma matricula. caso encontre apenas 1 retorna o id dela e caso contrário, finaliza a validação se for somente 1 matricula. se estiver várias matriculas olha o nome do aluno e finaliza a validação se for somente 1:
            ocorrencia = dtMatricula.Select("CODMATRICULA = '" + codMatricula + "'");

            // The first pass is by code: exactly one row wins at once, and several rows are
            // narrowed by student name, then by birth date. For example, if two rows share code A1
            // and only one has the file's name, the second Select returns that row's IDMATRICULA.
            if (ocorrencia != null && ocorrencia.Length > 0)
            {
                if (ocorrencia.Length == 1)
                {
                    idMatricula = Convert.ToDecimal(ocorrencia[0]["IDMATRICULA"]);
                }
                else
                {
                    //2ªetapa: pesquisa aprofundando para verificar se nome e data de nascimento correspondem ao trazido pelo arquivo. Se tiver 1 retorna o id da matricula caso contrário exibe mensagem que tem mais de 1:
                    ocorrencia = dtMatricula.Select("CODMATRICULA = '" + codMatricula + "' AND NOMEALUNO = '" + nomeAluno + "'");

                    if (ocorrencia != null && ocorrencia.Length > 0)
                    {
                        if (ocorrencia.Length == 1)
                        {
                            idMatricula = Convert.ToDecimal(ocorrencia[0]["IDMATRICULA"]);
                        }
                        else
                        {
                            // The ddMMyyyy text becomes a DateTime, which is then concatenated
                            // into the filter as text in the current culture's format and compared
                            // with DATANASCIMENTO.
                            ocorrencia = dtMatricula.Select("CODMATRICULA = '" + codMatricula + "' AND NOMEALUNO = '" + nomeAluno + "' AND DATANASCIMENTO = '" + Convert.ToDateTime(dataNascimento.Substring(0, 2) + "/" + dataNascimento.Substring(2, 2) + "/" + dataNascimento.Substring(4, 4)) + "'");

                            if (ocorrencia != null && ocorrencia.Length > 0)
                            {
                                if (ocorrencia.Length == 1)
                                {
                                    idMatricula = Convert.ToDecimal(ocorrencia[0]["IDMATRICULA"]);
                                }
                                else
                                {
                                    erro = "Foram encontradas mais de 1 matricula ativa para esse registro";
                                }
                            }
                        }
                    }
                }
            }

            // A code-based match stops the search here. If the code matched nothing, or a
            // narrowing step ended with zero rows, the search restarts by name alone.
            if (idMatricula != 0)
            {
                return idMatricula;
            }

            //3º Tentativa buscar com o nome do aluno, quando não retorna nada no metodo anterior:
            ocorrencia = dtMatricula.Select("NOMEALUNO = '" + nomeAluno + "'");
            // The name pass works the same way: one row wins, and several are narrowed by birth
            // date and then by mother's name before ambiguity is reported. If a narrowing step
            // returns no rows, the result stays 0.
            if (ocorrencia != null && ocorrencia.Length > 0)
            {
                if (ocorrencia.Length == 1)
                {
                    idMatricula = Convert.ToDecimal(ocorrencia[0]["IDMATRICULA"]);
                }
                else
                {
                    ocorrencia = dtMatricula.Select("NOMEALUNO = '" + nomeAluno + "' AND DATANASCIMENTO = '" + Convert.ToDateTime(dataNascimento.Substring(0, 2) + "/" + dataNascimento.Substring(2, 2) + "/" + dataNascimento.Substring(4, 4)) + "'");

                    if (ocorrencia != null && ocorrencia.Length > 0)
                    {
                        if (ocorrencia.Length == 1)
                        {
                            idMatricula = Convert.ToDecimal(ocorrencia[0]["IDMATRICULA"]);
                        }
                        else
                        {
                            ocorrencia = dtMatricula.Select("NOMEALUNO = '" + nomeAluno + "' AND DATANASCIMENTO = '" + Convert.ToDateTime(dataNascimento.Substring(0, 2) + "/" + dataNascimento.Substring(2, 2) + "/" + dataNascimento.Substring(4, 4)) + "' AND NOMEMAE = '" + nomeMae + "'");
                            if (ocorrencia != null && ocorrencia.Length > 0)
                            {
                                if (ocorrencia.Length == 1)
                                {
                                    idMatricula = Convert.ToDecimal(ocorrencia[0]["IDMATRICULA"]);
                                }
                                else
                                {
                                    erro = "Foram encontradas mais de 1 matricula ativa para esse registro";
                                }
                            }
                        }
                    }
                }
            }
            return idMatricula;
        }

        //MÉTODO PARA VALIDAR LINHA DETALHE DO ARQUIVO:
        private string ValidarDetalhe(string[] detalhe)
        {
            // Returns an empty string for an acceptable line; otherwise it returns one message
            // naming every failing field. Field layout: [0] line type, [1] student name, [2] birth
            // date as ddMMyyyy, [3] enrollment code, [4] mother's name.
            string erro = string.Empty;

            //validar número de campos (devem ser 5):
            if (detalhe.Length != 5)
            {
                // This count is checked first because the checks below index fields 1 to 4. A line
                // with a trailing ';' splits into six fields and is refused here.
                erro = "Número de campos da linha detalhe diferente de 5.";
                return erro;
            }

            //validar informação nula:
            if (detalhe[1] == "" || detalhe[1] == "NULL")
            {
                // Empty text or the literal NULL counts as missing. Missing field names are joined
                // with commas; a missing name and mother's name give 'Nome Completo do Aluno, Nome
                // Mãe'.
                erro = "Nome Completo do Aluno";
            }
            if (detalhe[2] == "" || detalhe[2] == "NULL")
            {
                if (erro != string.Empty)
                {
                    erro = erro + ", Data de Nascimento";
                }
                else
                {
                    erro = "Data de Nascimento";
                }
            }
            if (detalhe[3] == "" || detalhe[3] == "NULL")
            {
                if (erro != string.Empty)
                {
                    erro = erro + ", Matricula";
                }
                else
                {
                    erro = "Matricula";
                }
            }
            if (detalhe[4] == "" || detalhe[4] == "NULL")
            {
                if (erro != string.Empty)
                {
                    erro = erro + ", Nome Mãe";
                }
                else
                {
                    erro = "Nome Mãe";
                }
            }
            if (erro != string.Empty)
            {
                // Missing-field errors return before the size checks, so one message never mixes
                // both kinds.
                erro = "O conteúdo do(s) campo(s) " + erro + " não pode(m) ser nulo(s).";
                return erro;
            }

            //validar tamanho e formato dos campos:
            if (detalhe[1].Length > 200)
            {
                // Limits: the name may have up to 200 characters, the code and the mother's name
                // up to 50, and the birth date at most 8.
                erro = "Nome Completo do Aluno";
            }
            if (detalhe[2].Length > 8)
            {
                if (erro != string.Empty)
                {
                    erro = erro + ", Data de Nascimento";
                }
                else
                {
                    erro = "Data de Nascimento";
                }
            }
            else
            {
                //validar data inválida:
                try
                {
                    // A date shorter than eight characters makes Substring throw, and that
                    // exception lands in the same catch. Only exactly eight characters forming a
                    // valid day, month and year pass.
                    DateTime dataConvertida = DateTime.Parse(detalhe[2].Substring(0, 2) + "/" + detalhe[2].Substring(2, 2) + "/" + detalhe[2].Substring(4, 4));
                }
                catch
                {
                    if (erro != string.Empty)
                    {
                        erro = erro + ", Data de Nascimento";
                    }
                    else
                    {
                        erro = "Data de Nascimento";
                    }
                }
            }
            if (detalhe[3].Length > 50)
            {
                if (erro != string.Empty)
                {
                    erro = erro + ", Matricula";
                }
                else
                {
                    erro = "Matricula";
                }
            }
            if (detalhe[4].Length > 50)
            {
                if (erro != string.Empty)
                {
                    erro = erro + ", Nome Mãe";
                }
                else
                {
                    erro = "Nome Mãe";
                }
            }
            if (erro != string.Empty)
            {
                erro = "O conteúdo do(s) campo(s) " + erro + " não atende(m) suas especificações de tamanho ou formato.";
                return erro;
            }

            return erro;
        }

        //MÉTODO PARA SALVAR O REGISTRO DO ARQUIVO:
        public decimal SalvarArquivo(string nomeArquivo, string codProvider, DateTime dataArquivo, string linhaCabecalho, OracleConnection cnx, OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url, ref string anoLetivo)
        {
            try
            {
                // Looks up the provider's location again, this time to fill the header's location
                // id, provider id and school year.
                Configuracoes.Classes.EscLocal.ESCLOCAL bc = new Configuracoes.Classes.EscLocal.ESCLOCAL();
                Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable dtIes = new Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable();
                dtIes = bc.GetEscLocal(null, null, null, null, null, null, codProvider, "1", "P.NOMEPESSOA");

                DsESCAUDITORIAARQ.ESCAUDITORIAARQRow rowEscAuditoriaSelrinor = new DsESCAUDITORIAARQ.ESCAUDITORIAARQDataTable().NewESCAUDITORIAARQRow();

                Utils.Classes.AcoesPagina acaoPagina = Utils.Classes.AcoesPagina.Salvar;

                // Set to 0 here; the id that ProcessarArquivo gives the detail rows is the value
                // Gravar returns.
                rowEscAuditoriaSelrinor.IDAUDITORIA = 0;
                rowEscAuditoriaSelrinor.IDLOCAL = dtIes[0].IDLOCAL;
                // IDINTEGRACAO goes through Convert.ToDecimal, so a value that cannot convert
                // throws, and ProcessarArquivo rolls back the import.
                rowEscAuditoriaSelrinor.IDINTEGRACAOPROVIDER = Convert.ToDecimal(dtIes[0].IDINTEGRACAO);
                rowEscAuditoriaSelrinor.ANOLETIVO = dtIes[0].ANOLETIVOVIGENTE;
                rowEscAuditoriaSelrinor.DATAARQUIVO = dataArquivo;
                // The processing time comes from the server clock, separate from DATAARQUIVO,
                // which comes from the file name.
                rowEscAuditoriaSelrinor.DATAHORAGERACAO = DateTime.Now;
                rowEscAuditoriaSelrinor.IDEMPRESAGERACAO = idEmpresaLogada;
                rowEscAuditoriaSelrinor.IDUSUARIOGERACAO = idUsuarioLogado;
                rowEscAuditoriaSelrinor.LINHACABECALHO = linhaCabecalho;
                rowEscAuditoriaSelrinor.NOMEARQUIVO = nomeArquivo;

                // Sent back through ref, so the enrollment query in ProcessarArquivo uses the same
                // year that is stored on the header.
                anoLetivo = dtIes[0].ANOLETIVOVIGENTE.ToString();

                // Gravar's result goes through Convert.ToInt32 before it is widened to decimal, so
                // the id must fit in an int.
                return Convert.ToInt32(Utils.Classes.Utilitarios.Gravar(null, rowEscAuditoriaSelrinor, acaoPagina, cnx, tran));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA ESCAPAR APÓSTROFOS EM VALORES INCLUÍDOS NO SQL:
        private static string EscaparSql(string valor)
        {
            // Doubles each apostrophe so the value stays inside an Oracle quoted literal; for
            // example, a'b becomes a''b. Null passes through unchanged.
            return valor == null ? null : valor.Replace("'", "''");
        }

        #region GET

        //MÉTODO PARA CONSULTAR OS REGISTROS DE AUDITORIA:
        public static DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable GetEscAuditoriaSelrinor(string idAuditoria, string anoLetivo, string idLocal, string codProvider, string nomeInstituicao, string dataArquivoIni, string dataArquivoFin)
        {
            try
            {
                using (DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable dtEscAuditoriaSelrinor = new DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable())
                {
                    //array com os campos/parametros:
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(5);

                    // Five filter descriptors, one per optional argument. Each pairs a column with
                    // a parameter name, a value type and a comparison kind for Pesquisar.
                    campos.ListaCampos[0].NomeCampo = "EAA.IDAUDITORIA";
                    campos.ListaCampos[0].NomeParametro = "idAuditoria";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[0].ValorPesquisa = idAuditoria;

                    campos.ListaCampos[1].NomeCampo = "EAA.ANOLETIVO";
                    campos.ListaCampos[1].NomeParametro = "anoLetivo";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[1].ValorPesquisa = anoLetivo;

                    campos.ListaCampos[2].NomeCampo = "EAA.IDLOCAL";
                    campos.ListaCampos[2].NomeParametro = "idLocal";
                    campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[2].ValorPesquisa = idLocal;

                    campos.ListaCampos[3].NomeCampo = "EAA.IDINTEGRACAOPROVIDER";
                    campos.ListaCampos[3].NomeParametro = "codProvider";
                    campos.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[3].ValorPesquisa = codProvider;

                    campos.ListaCampos[4].NomeCampo = "P.NOMEPESSOA";
                    campos.ListaCampos[4].NomeParametro = "nomeInstituicao";
                    campos.ListaCampos[4].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[4].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqComeca;
                    campos.ListaCampos[4].ValorPesquisa = nomeInstituicao;

                    //campos para tabelas:
                    StringBuilder variosCampos = new StringBuilder();
                    StringBuilder tabelas = new StringBuilder();
                    StringBuilder outrosParametros = new StringBuilder();

                    variosCampos.AppendLine(" EAA.IDAUDITORIA,");
                    variosCampos.AppendLine(" EAA.ANOLETIVO,");
                    variosCampos.AppendLine(" EAA.IDLOCAL,");
                    variosCampos.AppendLine(" EAA.IDINTEGRACAOPROVIDER AS CODPROVIDER,");
                    variosCampos.AppendLine(" P.NOMEPESSOA AS NOMEINSTITUICAO,");
                    variosCampos.AppendLine(" EAA.DATAARQUIVO,");
                    variosCampos.AppendLine(" EAA.NOMEARQUIVO,");
                    // QUANTIDADELINHA is the largest stored IDLINHADET, the file line number of
                    // the last stored D line, not a count of detail rows.
                    variosCampos.AppendLine(" (SELECT MAX(X.IDLINHADET) FROM ESCAUDITORIAARQDET X WHERE X.IDAUDITORIA = EAA.IDAUDITORIA) AS QUANTIDADELINHA,");
                    variosCampos.AppendLine(" EAA.DATAHORAGERACAO AS DATAPROCESSAMENTO,");
                    variosCampos.AppendLine(" U.LOGIN AS USUARIO");

                    tabelas.AppendLine(" ESCAUDITORIAARQ EAA");
                    tabelas.AppendLine(" INNER JOIN ESCLOCAL EL ON EL.IDLOCAL = EAA.IDLOCAL");
                    tabelas.AppendLine(" INNER JOIN PESSOA P ON P.IDPESSOA = EL.IDPESSOA");
                    tabelas.AppendLine(" INNER JOIN USUARIO U ON U.IDUSUARIO = EAA.IDUSUARIOGERACAO");

                    // The date range is added as SQL text only when both ends are non-empty. Both
                    // values are escaped and read with the mask that matches the text built in
                    // ProcessarArquivo.
                    if (dataArquivoIni != string.Empty && dataArquivoIni != null && dataArquivoFin != string.Empty && dataArquivoFin != null)
                    {
                        outrosParametros.AppendLine(" EAA.DATAARQUIVO BETWEEN TO_DATE('" + EscaparSql(dataArquivoIni) + "','DD/MM/YYYY HH24:MI:SS') AND TO_DATE('" + EscaparSql(dataArquivoFin) + "','DD/MM/YYYY HH24:MI:SS') ");
                    }

                    // outrosParametros is passed as null when no date range was added.
                    Utils.Classes.READ.Pesquisar(dtEscAuditoriaSelrinor, tabelas.ToString(), campos, variosCampos.ToString(), "P.NOMEPESSOA", string.IsNullOrEmpty(outrosParametros.ToString()) ? null : outrosParametros.ToString(), ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dtEscAuditoriaSelrinor;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA CONSULTAR A LINHA DETALHE DO ARQUIVO:
        public static DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable GetEscAuditoriaSelrinorDet(string idAuditoria, string numeroLinha, string nomeAluno, string codMatricula, string situacao)
        {
            try
            {
                using (DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable dtEscAuditoriaSelrinorDet = new DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable())
                {
                    //array com os campos/parametros:
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(5);

                    // Five optional filters on the detail table alone; with no joins, the result
                    // carries only the stored detail columns.
                    campos.ListaCampos[0].NomeCampo = "EAAD.IDAUDITORIA";
                    campos.ListaCampos[0].NomeParametro = "idAuditoria";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[0].ValorPesquisa = idAuditoria;

                    campos.ListaCampos[1].NomeCampo = "EAAD.IDLINHADET";
                    campos.ListaCampos[1].NomeParametro = "numeroLinha";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[1].ValorPesquisa = numeroLinha;

                    campos.ListaCampos[2].NomeCampo = "EAAD.NOMEALUNO";
                    campos.ListaCampos[2].NomeParametro = "nomeAluno";
                    campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[2].ValorPesquisa = nomeAluno;

                    campos.ListaCampos[3].NomeCampo = "EAAD.CODMATRICULA";
                    campos.ListaCampos[3].NomeParametro = "codmatricula";
                    campos.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[3].ValorPesquisa = codMatricula;

                    campos.ListaCampos[4].NomeCampo = "EAAD.STATUS";
                    campos.ListaCampos[4].NomeParametro = "situacao";
                    campos.ListaCampos[4].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[4].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqComeca;
                    campos.ListaCampos[4].ValorPesquisa = situacao;

                    //campos para tabelas:
                    StringBuilder variosCampos = new StringBuilder();
                    StringBuilder tabelas = new StringBuilder();

                    variosCampos.AppendLine(" EAAD.IDAUDITORIA, ");
                    variosCampos.AppendLine(" EAAD.IDLINHADET, ");
                    variosCampos.AppendLine(" EAAD.NOMEALUNO,  ");
                    variosCampos.AppendLine(" EAAD.DATANASC,  ");
                    variosCampos.AppendLine(" EAAD.CODMATRICULA,  ");
                    variosCampos.AppendLine(" EAAD.NOMEMAE,  ");
                    variosCampos.AppendLine(" EAAD.STATUS,  ");
                    variosCampos.AppendLine(" EAAD.IDMATRICULA, ");
                    variosCampos.AppendLine(" EAAD.ERRO  ");

                    tabelas.AppendLine(" ESCAUDITORIAARQDET EAAD ");

                    Utils.Classes.READ.Pesquisar(dtEscAuditoriaSelrinorDet, tabelas.ToString(), campos, variosCampos.ToString(), "EAAD.IDLINHADET", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dtEscAuditoriaSelrinorDet;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA CONSULTAR MATRICULA:
        public static DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable GetMatricula(string nomeAluno, string nomeMae, string dataNascimento, string codMatricula, string codProvider, string anoLetivo)
        {
            try
            {
                using (DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable dtMatricula = new DsESCAUDITORIAARQ.AUDITAR_ESCMATRICULADataTable())
                {
                    //array com os campos/parametros:
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(6);

                    // Six descriptors, one per argument; ProcessarArquivo fills only codProvider
                    // and anoLetivo.
                    campos.ListaCampos[0].NomeCampo = "EM.CODMATRICULA";
                    campos.ListaCampos[0].NomeParametro = "codMatricula";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[0].ValorPesquisa = codMatricula;

                    campos.ListaCampos[1].NomeCampo = "EL.IDINTEGRACAO";
                    campos.ListaCampos[1].NomeParametro = "codProvider";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[1].ValorPesquisa = codProvider;

                    campos.ListaCampos[2].NomeCampo = "EM.ANOLETIVO";
                    campos.ListaCampos[2].NomeParametro = "anoLetivo";
                    campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[2].ValorPesquisa = anoLetivo;

                    campos.ListaCampos[3].NomeCampo = "P.NOMEPESSOA";
                    campos.ListaCampos[3].NomeParametro = "nomeAluno";
                    campos.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[3].ValorPesquisa = nomeAluno;

                    campos.ListaCampos[4].NomeCampo = "PF.NOMEMAE";
                    campos.ListaCampos[4].NomeParametro = "nomeMae";
                    campos.ListaCampos[4].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoChar;
                    campos.ListaCampos[4].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[4].ValorPesquisa = nomeMae;

                    campos.ListaCampos[5].NomeCampo = "PF.DATANASCIMENTO";
                    campos.ListaCampos[5].NomeParametro = "dataNascimento";
                    campos.ListaCampos[5].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoData;
                    campos.ListaCampos[5].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[5].ValorPesquisa = dataNascimento;

                    //campos para tabelas:
                    StringBuilder variosCampos = new StringBuilder();
                    StringBuilder tabelas = new StringBuilder();

                    variosCampos.AppendLine(" EM.IDMATRICULA,");
                    variosCampos.AppendLine(" EM.CODMATRICULA,");
                    // The alias NOMEALUNO and the columns CODMATRICULA, DATANASCIMENTO and NOMEMAE
                    // are the names ValidarMatricula uses in its Select filters, so renaming them
                    // breaks matching.
                    variosCampos.AppendLine(" P.NOMEPESSOA AS NOMEALUNO,");
                    variosCampos.AppendLine(" PF.DATANASCIMENTO,");
                    variosCampos.AppendLine(" PF.NOMEMAE,");
                    variosCampos.AppendLine(" EM.ANOLETIVO,");
                    variosCampos.AppendLine(" EL.IDLOCAL,");
                    variosCampos.AppendLine(" EL.IDINTEGRACAO AS CODPROVIDER");

                    // The provider filter applies to the location of the enrollment's class,
                    // reached through ESCTURMA. The inner joins drop enrollments lacking a
                    // student, person, physical-person or class row.
                    tabelas.Append(" ESCMATRICULA EM ");
                    tabelas.Append(" INNER JOIN ESCALUNO EA ON EA.IDALUNO = EM.IDALUNO ");
                    tabelas.Append(" INNER JOIN PESSOA P ON P.IDPESSOA = EA.IDPESSOA ");
                    tabelas.Append(" INNER JOIN PESSOAFISICA PF ON PF.IDPESSOA = P.IDPESSOA ");
                    tabelas.Append(" INNER JOIN ESCTURMA ET ON ET.IDTURMA = EM.IDTURMA ");
                    tabelas.Append(" INNER JOIN ESCLOCAL EL ON EL.IDLOCAL = ET.IDLOCAL ");

                    Utils.Classes.READ.Pesquisar(dtMatricula, tabelas.ToString(), campos, variosCampos.ToString(), "P.NOMEPESSOA", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dtMatricula;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //MÉTODO PARA CONSULTAR OS DADOS DO RELATÓRIO DE ALUNOS AUSENTES

        public DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable GetRelEscAlunoAusente(string codProvider, string anoLetivo, string dataArquivoIni, string dataArquivoFin)
        {
            try
            {
                using (DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable dt = new DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable())
                {
                    //array com os campos/parametros:
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(2);

                    // Only provider and year are descriptor filters; the remaining conditions are
                    // added as SQL text below.
                    campos.ListaCampos[0].NomeCampo = "EL.IDINTEGRACAO";
                    campos.ListaCampos[0].NomeParametro = "codProvider";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[0].ValorPesquisa = codProvider;

                    campos.ListaCampos[1].NomeCampo = "EM.ANOLETIVO";
                    campos.ListaCampos[1].NomeParametro = "anoLetivo";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.CampoTipoInteiro;
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CampoPesqIgual;
                    campos.ListaCampos[1].ValorPesquisa = anoLetivo;

                    //campos para tabelas:
                    StringBuilder variosCampos = new StringBuilder();
                    StringBuilder tabelas = new StringBuilder();
                    StringBuilder outrosParametros = new StringBuilder();

                    variosCampos.AppendLine("EM.IDMATRICULA, ");
                    variosCampos.AppendLine("EL.IDINTEGRACAO AS IDINTEGRACAOLOCAL, ");
                    variosCampos.AppendLine("PL.NOMEPESSOA AS NOMEINSTITUICAO, ");
                    variosCampos.AppendLine("EN.DESCRICAO AS DESCRICAONIVEL, ");
                    // IDSERIE is a composite text key made of the location, series, modality and
                    // shift ids joined with ';'.
                    variosCampos.AppendLine("TO_CHAR(ELS.IDLOCAL) ||';'|| TO_CHAR(ELS.IDSERIE) ||';'|| TO_CHAR(ELS.IDMODALIDADE) ||';'|| TO_CHAR(ELS.IDTURNO) AS IDSERIE, ");
                    // Course-type series get the course name, code, type, degree and shift; other
                    // series get their description, old series in brackets, modality and shift.
                    // The numeric codes are turned into labels inside this SQL.
                    variosCampos.AppendLine("CASE WHEN ES.TIPOCURSO IS NOT NULL THEN ");
                    variosCampos.AppendLine("          ELS.NOMECURSO || ");
                    variosCampos.AppendLine("          CASE WHEN ELS.CODCURSO IS NOT NULL THEN ' | CÓD.:' || ELS.CODCURSO ELSE '' END || ");
                    variosCampos.AppendLine("          ' | TIPO: ' || CASE WHEN ES.TIPOCURSO = 1 THEN 'EXTENSÃO' WHEN ES.TIPOCURSO = 2 THEN 'GRADUAÇÃO' ELSE 'SEQUENCIAL'  END || ");
                    variosCampos.AppendLine("          CASE WHEN ES.GRAUACADEMICO = 1 THEN ' | GRAU: BACHARELADO' WHEN GRAUACADEMICO = 2 THEN ' | GRAU: LICENCIATURA' WHEN GRAUACADEMICO = 3 THEN ' | GRAU: TECNOLOGO' ELSE '' END || ");
                    variosCampos.AppendLine("          ' | TURNO: ' || GETTURNOESCOLAR(ELS.IDTURNO) ");
                    variosCampos.AppendLine("     ELSE ");
                    variosCampos.AppendLine("          ES.DESCRICAO || ");
                    variosCampos.AppendLine("          CASE WHEN ES.SERIEANTIGA IS NULL THEN '' ELSE ' [' || ES.SERIEANTIGA || ']' END || ");
                    variosCampos.AppendLine("          ' | MOD.: ' || EMOD.DESCRICAO || ");
                    variosCampos.AppendLine("          ' | TURNO: ' || GETTURNOESCOLAR(ELS.IDTURNO) ");
                    variosCampos.AppendLine("END AS DESCRICAOSERIE, ");
                    variosCampos.AppendLine("CASE WHEN ET.IDTURNO IS NOT NULL THEN GETTURNOESCOLAR(ET.IDTURNO) ELSE '' END AS TURNO, ");
                    variosCampos.AppendLine("EM.ANOLETIVO, ");
                    variosCampos.AppendLine("ET.CODTURMA, ");
                    variosCampos.AppendLine("P.NOMEPESSOA, ");
                    variosCampos.AppendLine("PF.DATANASCIMENTO, ");
                    variosCampos.AppendLine("PF.NOMEMAE, ");
                    variosCampos.AppendLine("PF.RGNUMERO, ");
                    variosCampos.AppendLine("PF.CPF, ");
                    variosCampos.AppendLine("EM.CODMATRICULA, ");
                    variosCampos.AppendLine("EAC.CODCARTAO, ");
                    variosCampos.AppendLine("EAC.IDINTEGRACAOUSUARIO, ");
                    variosCampos.AppendLine("GETCALENDARIOTURMA(ET.IDTURMA) AS CALENDARIOTURMA ");


                    tabelas.AppendLine("PESSOA P ");
                    tabelas.AppendLine("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    tabelas.AppendLine("INNER JOIN ESCALUNO EA ON P.IDPESSOA = EA.IDPESSOA ");
                    // Together with the next join, this requires the enrollment's CODCARTAO to
                    // match a card row of the same student, so enrollments without such a card are
                    // left out.
                    tabelas.AppendLine("INNER JOIN ESCALUNOCARTAO EAC ON EA.IDALUNO = EAC.IDALUNO ");
                    tabelas.AppendLine("INNER JOIN ESCMATRICULA EM ON EAC.IDALUNO = EM.IDALUNO AND EAC.CODCARTAO = EM.CODCARTAO ");
                    tabelas.AppendLine("INNER JOIN ESCTURMA ET ON EM.IDTURMA = ET.IDTURMA ");
                    tabelas.AppendLine("INNER JOIN ESCSERIE ES ON ET.IDSERIE = ES.IDSERIE ");
                    tabelas.AppendLine("INNER JOIN ESCNIVEL EN ON ES.IDNIVEL = EN.IDNIVEL ");
                    tabelas.AppendLine("INNER JOIN ESCMODALIDADE EMOD ON ET.IDMODALIDADE = EMOD.IDMODALIDADE ");

                    tabelas.AppendLine("INNER JOIN ESCLOCALSERIE ELS ON ET.IDLOCAL = ELS.IDLOCAL AND ET.IDSERIE = ELS.IDSERIE AND ET.IDMODALIDADE = ELS.IDMODALIDADE AND ET.IDTURNO = ELS.IDTURNO ");
                    tabelas.AppendLine("INNER JOIN ESCLOCAL EL ON ET.IDLOCAL = EL.IDLOCAL ");
                    tabelas.AppendLine("INNER JOIN PESSOA PL ON EL.IDPESSOA = PL.IDPESSOA ");
                    // The left join plus the IS NULL condition keeps only enrollments that no
                    // audit detail row points to, from any audit file of any year.
                    tabelas.AppendLine("LEFT JOIN ESCAUDITORIAARQDET EAAD ON EM.IDMATRICULA = EAAD.IDMATRICULA ");

                    outrosParametros.AppendLine("  EAAD.IDMATRICULA IS NULL ");



                    // Without a provider, results are limited to locations that have an audit file
                    // in the given year.
                    if (codProvider == null || codProvider == string.Empty)
                    {
                        outrosParametros.AppendLine("AND EL.IDINTEGRACAO IN ( SELECT X.IDINTEGRACAOPROVIDER FROM ESCAUDITORIAARQ X WHERE X.ANOLETIVO = '" + EscaparSql(anoLetivo) + "' )");
                    }
                    // A date range further limits results to locations with an audit file in that
                    // year whose day falls in the range. TRUNC drops the time, and this mask has
                    // no time part, unlike the one in GetEscAuditoriaSelrinor.
                    if (dataArquivoIni != null && dataArquivoIni != string.Empty && dataArquivoFin != null && dataArquivoFin != string.Empty)
                    {
                        outrosParametros.AppendLine("AND EL.IDINTEGRACAO IN (SELECT (X.IDINTEGRACAOPROVIDER) FROM ESCAUDITORIAARQ X WHERE X.ANOLETIVO = '" + EscaparSql(anoLetivo) + "' AND TRUNC(X.DATAARQUIVO) BETWEEN TO_DATE('" + EscaparSql(dataArquivoIni) + "','DD/MM/YYYY') AND TO_DATE('" + EscaparSql(dataArquivoFin) + "','DD/MM/YYYY'))");
                    }

                    // outrosParametros always holds the IS NULL condition, so the conditional
                    // always passes its text.
                    Utils.Classes.READ.Pesquisar(dt, tabelas.ToString(), campos, variosCampos.ToString(), "PL.NOMEPESSOA, EN.IDNIVEL, ET.IDSERIE, ET.IDMODALIDADE, ET.IDTURNO, ET.CODTURMA, P.NOMEPESSOA", outrosParametros.ToString() != string.Empty ? outrosParametros.ToString() : null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
        #endregion
    }
}
