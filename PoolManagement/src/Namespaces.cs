// Namespaces of the project's own that its files import but that hold none of the classes in
// this checkout.

namespace RalroRo.Helpers.Libs
{
}

namespace RalroRo.Helpers.Progress
{
}

namespace RalroRo.Serialization
{
}

namespace RalroRo.GameCenter
{
}

namespace RalroRo.Facebook
{
}

namespace RalroRo.Exceptions
{
}

namespace RalroRo.Store
{
}

namespace RalroRo.Runtime
{
}

namespace RalroRo.NativeUI
{
}

namespace RalroRo.Module
{
}

namespace RalroRo.SS
{
}

namespace RalroRo.External
{
}

namespace RalroRo.Raku
{
}

namespace Tiny
{
}
