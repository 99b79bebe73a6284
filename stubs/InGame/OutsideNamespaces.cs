// Stand-in for outside libraries whose namespaces the project imports without using any of their types (ImageTools, Unity UI Extensions, CrashLog, Stores, RalroRoPlugins, TinyMonitoring, Heroes.Utility, DrasaNex). It sits in Game, not Plugins: a namespace without types does not cross an assembly boundary.

namespace ImageTools.Core
{
}

namespace ImageTools.IO.Common
{
}

namespace UnityEngine.UI.Extensions
{
}

namespace CrashLog
{
}

namespace Stores
{
}

namespace RalroRoPlugins
{
}

namespace TinyMonitoring
{
}

namespace Heroes.Utility
{
}

namespace DrasaNex
{
}
