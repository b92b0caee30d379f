// Namespaces the other parts name in using lines (or aliases) without using any type from them.
namespace CaldaRen.Json { }
namespace CaldaRen.UITypeEditing.PropertyEditing { }
namespace CaldaRen.StringUtils { }
namespace CaldaRen.Extensions { }
namespace CaldaRen.I_O { }
namespace CaldaRen.PropertiesTypeConverter { }
namespace CaldaRen.ExceptionDefinitions { }
namespace CaldaRen.Exceptions.Labels { }
namespace CaldaRen.Bitwise { }
namespace CaldaRen.Width { }
