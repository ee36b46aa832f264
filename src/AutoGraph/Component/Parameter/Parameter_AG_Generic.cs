/*
 * A Grasshopper generic parameter that works as a named "description" label and keeps one nickname
 * in step along chains of linked instances, which recognise each other by the TypeName "EF_Data".
 * When its sources change, it takes a name from its last source and pushes that name downstream.
 * When its own nickname changes, it climbs to the roots of the chain and renames every description
 * below those roots. A context-menu action adds a hidden copy, places it near this one or its
 * description recipients, wires it to this one and pans the view. A text editor window sets the
 * nickname, and _oldNick is refreshed after every handled change event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Grasshopper.GUI.Canvas;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace AutoGraph.Component.Parameter
{
    /// <summary>
    /// Generic Param Description
    /// </summary>
    public class Parameter_AG_Generic : Param_GenericObject
    {
        /// <summary>
        /// Created anew by NewTextEditor; ReadDescriptionValue reads its text and then closes it.
        /// </summary>
        private Parameter_AG_GenericEditor m_editor;
        /// <summary>
        /// Nickname as it was after the last handled change event; overwritten at the end of
        /// OnObjectChanged.
        /// </summary>
        private string _oldNick;

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.Selreto_DataDescription;
            }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.primary;
            }
        }

        public Parameter_AG_Generic()
        {
            this.Name = "AG Data Description";
            this.NickName = "Description";
            _oldNick = this.NickName;
            this.Description = "Use this component to guide your data streams on your canvas in an orderly fashion. Use a meaningful description";
            this.Category = "Params";
            this.SubCategory = "Primitive";
            // Removing before adding keeps the handler from being attached twice to this instance.
            this.ObjectChanged -= OnObjectChanged;
            this.ObjectChanged += OnObjectChanged;
        }

        /// <summary>
        /// Source changes pull a name from upstream, and nickname changes push this name through
        /// the whole chain and redraw; every event type, including ones not handled here, refreshes
        /// _oldNick.
        /// </summary>
        public void OnObjectChanged(object sender, GH_ObjectChangedEventArgs e)
        {
            switch (e.Type)
            {
                case GH_ObjectEventType.Sources:
                    PropagateParamNames(this, _oldNick);
                    break;
                case GH_ObjectEventType.NickName:
                    PropagateDescriptionNames();
                    // Expiring and then performing layout recomputes the bounds so the drawn box
                    // fits the new nickname.
                    this.Attributes.ExpireLayout();
                    this.Attributes.PerformLayout();
                    Instances.ActiveCanvas.Refresh();
                    break;
            }
            _oldNick = this.NickName;
        }

        public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            ToolStripMenuItem customItem = GH_DocumentObject.Menu_AppendItem(menu, "Link/Propagate", Propagate);
            customItem.ToolTipText = "Add another description to the canvas and connect to this instance";
        }

        public override void CreateAttributes()
        {
            m_attributes = new Parameter_AG_GenericAttributes(this);
        }

        public void NewTextEditor(IWin32Window owner)
        {
            // Each call replaces m_editor, so only the most recent window is read by
            // ReadDescriptionValue.
            m_editor = new Parameter_AG_GenericEditor(this);
            m_editor.OnUpdateClicked -= ReadDescriptionValue;
            m_editor.OnUpdateClicked += ReadDescriptionValue;
            m_editor.Show(owner);
        }

        /// <summary>
        /// Runs when the editor's update is clicked; the text becomes the nickname only if the
        /// editor reports a change, and the finally block detaches the handler and closes the
        /// window even if renaming throws.
        /// </summary>
        private void ReadDescriptionValue(object sender, EventArgs e)
        {
            try
            {
                if (m_editor.Changed)
                {
                    this.NickName = m_editor.Text;
                    // The handler is called directly with a NickName event so that the rename
                    // reaches the whole chain.
                    OnObjectChanged(m_editor, new GH_ObjectChangedEventArgs(this, GH_ObjectEventType.NickName));
                    m_editor.Changed = false;
                }
            }

            finally
            {
                RemoveAllEventHandlers(m_editor);
                m_editor.Close();
            }
        }

        private void RemoveAllEventHandlers(Parameter_AG_GenericEditor editor)
        {
            editor.OnUpdateClicked -= ReadDescriptionValue;
        }

        // Adds another description to the canvas and connects it to this instance.
        private void Propagate(object sender, System.EventArgs e)
        {
            GH_Canvas myCanvas = Grasshopper.Instances.ActiveCanvas;
            GH_Document myGHDocument = Grasshopper.Instances.ActiveCanvas.Document;
            PointF myPt = this.Attributes.Pivot;
            // set new component placement transformation
            float myY = 0;
            float myX = 150;
            float deltaX = 100;
            // Adds half of this object's width to the 100-unit gap; for a width of 80, deltaX =
            // 140.
            deltaX = deltaX + this.Attributes.Bounds.Width/2;
            float deltaY = 125;

            float transY = 0;
            float transX = deltaX;

            // A new copy goes under the lowest linked description among the downstream
            // recipients.
            var myRecipients = this.Recipients;
            if (myRecipients.Count > 0)
            {
                List<float> myRecipientYs = new List<float>();
                List<float> myRecipientXs = new List<float>();
                foreach(IGH_Param myRecipient in myRecipients)
                {
                    // Only recipients that are descriptions count toward placement.
                    if (myRecipient.TypeName == "EF_Data")
                    {
                        myRecipientYs.Add(myRecipient.Attributes.Pivot.Y);
                        myRecipientXs.Add(myRecipient.Attributes.Pivot.X);
                    }
                }
                if (myRecipientYs.Count == 0 || myRecipientXs.Count == 0)
                {
                    myY = myPt.Y;
                    myX = myPt.X + deltaX;
                }
                else
                {
                    myRecipientYs.Sort();
                    // X and Y are sorted separately, so the lowest Y and the leftmost X may come
                    // from different recipients.
                    myRecipientXs.Sort();
                    float myMaxY = myRecipientYs[myRecipientYs.Count - 1];
                    float myMinX = myRecipientXs[0];
                    myY = myMaxY + deltaY;
                    myX = myMinX;
                    transY = 0;
                    transX = 0;
                }
            }
            else
            {
                myY = myPt.Y;
                myX = myPt.X + deltaX;
            }
            // apply
            PointF newPivot = new PointF(myX, myY);
            var myNewDescription = AddParam(newPivot, myCanvas, myGHDocument);
            // Making this instance the source lets the copy's source-change handler pull this
            // nickname.
            myNewDescription.AddSource(this);
            myNewDescription.ExpireSolution(true);

            // move the canvas viewport
            moveView(myCanvas, transX, transY);
        }

        // set the current view of the canvas
        private void moveView(GH_Canvas canvas, float transX, float transY)
        {
            // Builds a position-type named view at the current midpoint shifted by the
            // translation, keeps the current zoom and applies it to the canvas.
            PointF myCenter = canvas.Viewport.MidPoint;
            PointF newMidPoint = new PointF(myCenter.X + transX, myCenter.Y + transY);
            float currentZoom = canvas.Viewport.Zoom;

            GH_NamedView view = new GH_NamedView();
            view.Type = GH_NamedViewType.Position;
            view.Point = newMidPoint;
            view.Zoom = currentZoom;
            view.SetToViewport(canvas,100);
        }

        private static IGH_Param AddParam(PointF myPt, GH_Canvas myCanvas, GH_Document grasshopperDocument)
        {
            // Hidden turns off geometry preview for the new instance.
            Parameter_AG_Generic myDescription = new Parameter_AG_Generic
            {
                Hidden = true
            };
            grasshopperDocument.AddObject(myDescription, false, Instances.ActiveCanvas.Document.ObjectCount + 1);
            // The pivot is set after the object has been added to the document.
            myDescription.Attributes.Pivot = myPt;
            return myDescription;
        }

        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);
            // Preview is forced off every time an instance enters a document, however it got
            // there.
            this.Hidden = true;
        }


        /// <summary>
        /// Only the last source counts: descriptions and objects whose string form contains
        /// "Grasshopper.Kernel.Special" give their NickName, proxy parameters are ignored, and any
        /// other parameter gives its Name only while Alt alone is held.
        /// </summary>
        private void PropagateParamNames(IGH_Param currParam, string oldNick)
        {
            int paramSourceCount = currParam.SourceCount;
            if (paramSourceCount > 0)
            {
                IGH_Param sourceParam = currParam.Sources[paramSourceCount - 1];
                string parentNick = string.Empty;
                string sourceParam_TableString = sourceParam.ToString();
                if (sourceParam.TypeName.Equals("EF_Data") || sourceParam_TableString.Contains("Grasshopper.Kernel.Special"))
                {
                    
                    parentNick = sourceParam.NickName;
                    
                }
                else
                {
                    if (sourceParam is Grasshopper.Kernel.Parameters.GH_ProxyParameter) return;
                    if (sourceParam != null && !sourceParam.TypeName.Equals("EF_Data") )
                    {

                        // The comparison is exact, so Alt combined with another modifier does not
                        // qualify.
                        if (Control.ModifierKeys != Keys.Alt) return;
                        parentNick = sourceParam.Name;
                    }
                }

                if (parentNick != string.Empty)
                {
                    // An unchanged name stops here, so downstream descriptions are not walked
                    // again.
                    if (currParam.NickName == parentNick) return;
                    currParam.NickName = parentNick;
                }

                // Also reached when parentNick is empty, in which case the current nickname is
                // pushed downstream.
                renameAllRecipients(currParam, currParam.NickName);
            }
        }

        private void PropagateDescriptionNames()
        {
            List<IGH_Param> endpoints = new List<IGH_Param>();
            // Roots may be non-description parameters; renameAllRecipients leaves those unnamed
            // but follows their description recipients.
            GetDescriptionRoots(this, ref endpoints);

            foreach (IGH_Param endpoint in endpoints)
            {
                renameAllRecipients(endpoint, this.NickName);
            }
            endpoints.Clear();
        }

        /// <summary>
        /// Climbs recursively through description sources; a non-description source is added as a
        /// root, and a description without sources adds itself. For a chain A→B→this, where A has
        /// no sources, the only root is A. Branches that merge can add the same root twice.
        /// </summary>
        private void GetDescriptionRoots(IGH_Param currParam, ref List<IGH_Param> descriptionRoots)
        {
            if (currParam.SourceCount > 0)
            {
                foreach (IGH_Param source in currParam.Sources)
                {
                    if (source.TypeName.Equals("EF_Data"))
                    {
                        GetDescriptionRoots(source, ref descriptionRoots);
                    }
                    else
                    {
                        descriptionRoots.Add(source);
                    }
                }
            }
            else
            {
                descriptionRoots.Add(currParam);
            }
        }

        /// <summary>
        /// Renames a description and expires its layout, then recurses only into description
        /// recipients, so a non-description recipient ends that branch.
        /// </summary>
        private void renameAllRecipients(IGH_Param currParam, string nickName)
        {   
            //recursive method to rename and layout all downstream parameters
            if (currParam.TypeName.Equals("EF_Data"))	
            {
                currParam.NickName = nickName;
                currParam.Attributes.ExpireLayout();
            }
            foreach (IGH_Param recipient in currParam.Recipients)
            {
                if (recipient.TypeName.Equals("EF_Data"))
                {
                    renameAllRecipients(recipient, nickName);
                }
            }
        }

        public override string TypeName
        {
            get
            {
                // Every description check in this class compares against this string.
                return "EF_Data";
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                // Grasshopper identifies this object type by this fixed GUID in saved documents.
                return new Guid("{1F236B21-ABC9-4888-B622-98AFDF08D15F}");
            }
        }
    }
}
