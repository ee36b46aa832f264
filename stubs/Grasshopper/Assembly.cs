// Stand-in for the Grasshopper SDK (the host program): only what the plug-in calls.
using System;
using System.Drawing;

namespace Grasshopper.Kernel
{
    public enum GH_LoadingInstruction { Proceed }

    /// <summary>The host calls PriorityLoad on each of these before it loads the components.</summary>
    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    /// <summary>Describes a plug-in assembly to the host.</summary>
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => string.Empty;
        public virtual Bitmap Icon => null;
        public virtual string Description => string.Empty;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => string.Empty;
        public virtual string AuthorContact => string.Empty;
        public virtual string AssemblyVersion => GetType().Assembly.GetName().Version.ToString();
    }
}
