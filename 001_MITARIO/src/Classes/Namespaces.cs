// Namespaces the pages import and use nothing from: each needs one type to exist.
namespace Escolar.HtmlControls { internal class Marcador { } }
namespace Escolar.Classes.EscRelatorios { internal class Marcador { } }
namespace Escolar.Library.Classes { internal class Marcador { } }
