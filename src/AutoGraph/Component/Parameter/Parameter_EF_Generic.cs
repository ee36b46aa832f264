using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;

namespace AutoGraph.Component.Parameter
{
	public class Parameter_EF_Generic : Param_GenericObject
	{
		public Parameter_EF_Generic()
			: base()
		{
			Name = "Data Description";
			NickName = "Description";
			_oldNick = NickName;
			Category = "Elefront";
			Description = "Use this component to guide your data streams on your canvas in an orderly fashion. Use a meaningful description";
			SubCategory = "08 Params";
			// Removing the handler before adding it keeps a single subscription, so one change
			// never runs propagation twice.
			ObjectChanged -= EF_Generic_ObjectChanged;
			ObjectChanged += EF_Generic_ObjectChanged;
		}

		#region Properties

		public override string TypeName
		{
			get
			{
				// Propagate picks out linked copies by this exact string, so renaming it breaks
				// that lookup.
				return "EF_Data";
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.Elefront_DataDescription; 
			}
		}

		public override GH_Exposure Exposure
		{
			get
			{
				return GH_Exposure.primary;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				// A fixed id lets saved documents find this type again. It differs from
				// Parameter_AG_Generic's, so the host can load both types.
				return new Guid("{55F9BBD7-057C-4DD5-B307-4E427D95C158}");
			}
		}

		private string _oldNick;

		#endregion

		#region Functions

		public override void AddedToDocument(GH_Document document)
		{
			base.AddedToDocument(document);
			// Hides the preview, since this parameter only labels a data stream.
			Hidden = true;
		}

		public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
		{
			base.AppendAdditionalMenuItems(menu);
			ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(menu, "Link/Propagate", Propagate);
			item.ToolTipText = "Add another description to the canvas and connect to this instance";
		}

		private void EF_Generic_ObjectChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
		{
			// A change of sources pulls names from any kind of source. A nickname edit only pulls
			// from another description.
			switch (e.Type)
			{
				case GH_ObjectEventType.Sources:
					PropagateParamNames(this, _oldNick);
					break;
				case GH_ObjectEventType.NickName:
					PropagateDescriptionNames(this, _oldNick);
					break;
			}

			// This is updated only after propagation, so the handlers above still receive the
			// nickname from before the edit.
			_oldNick = NickName;
			// The preview is expired even when the event type matched neither case.
			ExpirePreview(true);
		}

		private void PropagateParamNames(IGH_Param currParam, string oldNick)
		{
			int numSources = currParam.SourceCount;

			if (numSources > 0)
			{
				// Only the last connected source is used for naming when several are wired in.
				var sourceParam = currParam.Sources[numSources - 1];
				string newName = string.Empty;
				string sourceTypeName = sourceParam.ToString();

				//source param type is Autograph EF_Data
				if (sourceParam is Parameter_EF_Generic)
				{
					//return opposed to continue, because the data descriptionwill auto word this same way.
					if (sourceParam.NickName.Equals("")) return;
					newName = sourceParam.NickName;
				}

				if (newName != string.Empty)
				{
					currParam.NickName = newName;
					currParam.Name = newName;
				}

				//source param is a special, descriptions do not need to propagate.
				if (sourceTypeName.Contains("Grasshopper.Kernel.Special"))
				{
					//return opposed to continue, because the data descriptionwill auto word this same way.
					if (sourceParam.NickName.Equals("")) return;
					newName = sourceParam.NickName;
				}
				else
				{
					//source param is a Proxy
					if (sourceParam is GH_ProxyParameter)
					{
						// Proxy sources leave the name untouched and skip renaming recipients.
						return;
					}

					//source param type is Autograph EF_Data
					if (sourceParam is Parameter_EF_Generic)
					{
						if (sourceParam.NickName.Equals("")) return;
						newName = sourceParam.NickName;
					}
					else
					//source param type is anything but Autograph EF_Data
					if (sourceParam != null && !(sourceParam is Parameter_EF_Generic))
					{
						if (sourceParam.Name.Equals("")) return;

						// Copying a non-description source's Name happens only while Alt alone is
						// held. Otherwise the edit stays local.
						if (System.Windows.Forms.Control.ModifierKeys != Keys.Alt) return;
						newName = sourceParam.Name;
					}
				}

				if (newName != string.Empty)
				{
					currParam.NickName = newName;
					currParam.Name = newName;
				}
				//rename current chain
				renameAllRecipients(currParam);
			}
		}

		private void PropagateDescriptionNames(IGH_Param currParam, string oldNick)
		{
			int numSources = currParam.SourceCount;

			if (numSources > 0)
			{
				var sourceParam = currParam.Sources[numSources - 1];
				string newName = string.Empty;

				//source param type is Autograph EF_Data
				if (sourceParam is Parameter_EF_Generic)
				{
					//return opposed to continue, because the data descriptionwill auto word this same way.
					if (sourceParam.NickName.Equals("")) return;
					newName = sourceParam.NickName;
				}

				if (newName != string.Empty)
				{
					currParam.NickName = newName;
					currParam.Name = newName;
				}
			}
			//rename current chain
			renameAllRecipients(currParam);
		}

		private void renameAllRecipients(IGH_Param currParam)
		{
			// Only description recipients are renamed, and the walk recurses down each chain of
			// descriptions.
			foreach (var recip in currParam.Recipients)
			{
				if (recip.TypeName == "EF_Data")
				{
					recip.NickName = currParam.NickName;
					recip.Attributes.ExpireLayout();
					renameAllRecipients(recip);
				}
			}
		}

		#endregion Functions

		#region Link an additional description box to the canvas

		/// <summary>
		/// Places a new linked description beside this one and pans the view toward it.
		/// </summary>
		private void Propagate(Object sender, EventArgs e)
		{
			//declaration
			GH_Canvas myCanvas = Grasshopper.Instances.ActiveCanvas;
			GH_Document grasshopperDocument = Grasshopper.Instances.ActiveCanvas.Document;

			PointF currentPoint = this.Attributes.Pivot;

			//New Point placement of the object

			float newX = 0f;
			float newY = 150f;
			float newXOffset = 150f;
			float newYOffset = 125f;
			// By default the view pans right by the same offset used to place the copy.
			float viewupX = newXOffset;
			float viewupY = 0;

			IList<IGH_Param> recipients = this.Recipients;

			#region determine recipients

			if (recipients.Count > 0)
			{
				List<float> recipientY = new List<float>();
				List<float> recipientX = new List<float>();
				foreach (var rec in recipients)
				{
					// Only linked descriptions count toward the placement; other recipients are
					// ignored.
					if (rec.TypeName == "EF_Data")
					{
						recipientY.Add(rec.Attributes.Pivot.Y);
						recipientX.Add(rec.Attributes.Pivot.X);
					}
				}

				// With no description recipients, the copy goes 150 units to the right at the same
				// height.
				if (recipientY.Count == 0 || recipientX.Count == 0)
				{
					newY = currentPoint.Y;
					newX = currentPoint.X + newXOffset;
				}
				else
				{
					// The copy is stacked below the lowest linked copy and aligned to the leftmost
					// one. For example, pivots at (80,100) and (50,300) give (50,425).
					recipientY.Sort();
					recipientX.Sort();
					float recipientYvalue = recipientY[recipientY.Count - 1];
					float recipientXvalue = recipientX[0];

					newY = (recipientYvalue + newYOffset);
					newX = recipientXvalue;

					// The view stays put when stacking below existing copies.
					viewupX = 0;
					viewupY = 0;
				}
			}
			else
			{
				newY = currentPoint.Y;
				newX = currentPoint.X + newXOffset;
			}

			#endregion determine recipients

			PointF newPoint = new PointF(newX, newY);
			IGH_Param newParam = AddParam(newPoint, myCanvas, grasshopperDocument);

			//set source
			newParam.AddSource(this);
			newParam.ExpireSolution(true);

			//move view
			moveView(myCanvas, viewupX, viewupY);
		}

		private void moveView(GH_Canvas canvas, float transX, float transY)
		{
			var midP = canvas.Viewport.MidPoint;
			var shiftedMidP = new PointF(midP.X + transX, midP.Y + transY);
			var zoom = canvas.Viewport.Zoom;

			var view = new GH_NamedView();
			view.Type = GH_NamedViewType.center;
			view.Point = shiftedMidP;
			view.Zoom = zoom;
			// Recentres on the shifted midpoint and keeps the current zoom.
			view.SetToViewport(canvas, 100);
		}

		private static IGH_Param AddParam(PointF myPt, GH_Canvas myCanvas, GH_Document grasshopperDocument)
		{
			//construct and initiate new EF Data
			Parameter_EF_Generic efdata = new Parameter_EF_Generic();
			// Hidden here as well, matching what AddedToDocument sets.
			efdata.Hidden = true;
			// The document is taken from the active canvas again rather than from the passed
			// parameter.
			grasshopperDocument.AddObject(efdata, false, Grasshopper.Instances.ActiveCanvas.Document.ObjectCount + 1);
			efdata.Attributes.Pivot = myPt;
			return efdata;
		}

		#endregion Link additional component to the canvas
	}
}
