/*
 * Gives the Grasshopper host the metadata for this plugin assembly: its name, description, fixed
 * id and author fields, with no icon.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;

namespace HF_TidyCanvas
{
    public class HF_TidyCanvasInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "HFTidyCanvas";
            }
        }

        public override Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        public override string Description
        {
            get
            {
                return "Algorithms to tidy up your canvas";
            }
        }

        /// <summary>
        /// The host identifies the assembly by this fixed Guid, so it should stay unchanged across
        /// builds and must not match any other loaded plugin's id.
        /// </summary>
        public override Guid Id
        {
            get
            {
                return new Guid("ff8b28e2-36f6-4f6f-b42a-661794bda812");
            }
        }

        public override string AuthorName
        {
            get
            {
                return "Sample Author";
            }
        }

        public override string AuthorContact
        {
            get
            {
                return "author@company.example";
            }
        }
    }
}
