/*
 * Registers the plugin assembly with Grasshopper, giving its display name, description,
 * identifying GUID and version string, and no icon.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace HF_TidyCanvas
{
    public class AutoGraphInfo : GH_AssemblyInfo
    {
        public override string Name { get { return ("AutoGraph"); } }
        public override Bitmap Icon { get { return (null); } }
        public override string Description { get { return ("Algorithms to tidy up your canvas"); } }
        /// <summary>
        /// Grasshopper identifies the assembly by this GUID, so it must stay fixed.
        /// </summary>
        public override Guid Id { get { return (new Guid("ff8b28e2-36f6-4f6f-b42a-661794bda812")); } }
        public override string AssemblyVersion { get { return "1.1.0"; } }
        public override string AuthorName { get { return ("Alex Sample"); } }
        public override string AuthorContact { get { return ("alex.sample@mail.example"); } }
    }
}
