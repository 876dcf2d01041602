// Namespaces the pages import and use nothing from (EscTurno, the DataSets' TableAdapters): each needs one type to exist.
namespace Configuracoes.Classes.EscTurno { internal class Marcador { } }
namespace Configuracoes.Classes.Mensagem.DsMENSAGEMTableAdapters { internal class Marcador { } }
namespace Configuracoes.Classes.Parametro.DsPARAMETROTableAdapters { internal class Marcador { } }
namespace Configuracoes.Classes.Provider.DsPROVIDERTableAdapters { internal class Marcador { } }
namespace Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIETableAdapters { internal class Marcador { } }
