using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;

namespace HF_TidyCanvas.Classes
{
	#region HF_AlignComponentParam

	/// <summary>
	/// Moves the floating parameters connected to the selected components to align with the component parameters in the X and Y axis
	/// </summary>
	public class HF_AlignComponentParam : HF_ParameterUtils
	{
		#region AlignComponents

		/// <summary>
		/// Aligns all the selected component parameters based on their connections (wires) manages undo record
		/// </summary>
		public static void AlignComponentsConnections(bool Yonly = true)
		{
            // The shared OnlyConnected flag is set before the selection is read so parameters with
            // no wires are skipped by the alignment below.
            HF_ParameterUtils.OnlyConnected = true;
		    UpdateSelection();
		    var components = GetSelectedComponents();
		    AlignComponentsConnections(components, Yonly);
		}

		/// <summary>
		/// Aligns a list of components param connections undo optional
		/// </summary>
		public static void AlignComponentsConnections(List<IGH_Component> components, bool Yonly = false)
		{
			// sort components from left (min) to right (max) SORT before reversing
			SortComponents(components);
            
            // reverse the order of the components to align params
			components.Reverse();

			// component param align undo event
			var componentParamAlignUndoEvent = new GH_UndoRecord("Align Component Parameters");

			// loops thru all the selected components
			foreach (GH_Component comp in components)
			{
				// align all the components input parameters to the right source and recipients
				var alignedParms = AlignComponentConnections(comp.Params.Input, Yonly, componentParamAlignUndoEvent);
				// In Y-only mode the moved parameters are not spread out in X around the
				// component; AlignParams is only given the 100 unit spacing when X alignment is
				// on.
				if (!Yonly)	AlignParams(comp, alignedParms, true, 100, componentParamAlignUndoEvent);

				// align all the components output parameters to the right source and recipients
				alignedParms = AlignComponentConnections(comp.Params.Output, Yonly, componentParamAlignUndoEvent);
				if (!Yonly)	AlignParams(comp, alignedParms, false, 100, componentParamAlignUndoEvent);
			}

			// records an undo event if any action occurred
			if (componentParamAlignUndoEvent.ActionCount > 0)
			{
				// The undo record is filed only when at least one pivot action was added, so an
				// alignment that moved nothing leaves no empty undo step.
				var doc = Instances.ActiveCanvas.Document;
				doc.UndoUtil.RecordEvent(componentParamAlignUndoEvent);
			}
			// refresh the canvas to update the display
			Instances.ActiveCanvas.Refresh();
		}

		
		/// <summary>
		/// Sorts the components left to right based on the canvas pivot
		/// </summary>
		private static void SortComponents(List<IGH_Component> components)
		{
			// Array.Sort with a keys array reorders compArray in step with the pivot X values, so
			// components end up ordered by pivot X, left to right.
			var Xvalues = components.Select(c => c.Attributes.Pivot.X).ToArray();
			var compArray = components.ToArray();
			// Array.Sort is not stable, so components with the same pivot X may come out in any
			// order.
			Array.Sort(Xvalues, compArray);
			components.Clear();
			components.AddRange(compArray);

		}

		/// <summary>
		/// Aligns all the selected component parameters based on their connections (wires)
		/// </summary>
		private static List<IGH_Param> AlignComponentConnections(List<IGH_Param> parameters, bool Yonly = false, GH_UndoRecord undoRecord = null)
		{
			var alignedParams = new List<IGH_Param>();
			// verify that we have any parameters to align if none return
			if (parameters.Count == 0) return alignedParams;

			// loops over the selected parameters
			foreach (IGH_Param param in parameters)
			{
				// align the connections of the selected parameter
				var alignedParam = AlignComponentConnection(param, Yonly, undoRecord);
				// if nothing was aligned continue
				if (alignedParam.Count == 0) continue;
				// Append the aligned parameters
				alignedParams.AddRange(alignedParam);
			}
			// returns the parameters that were aligned
			return alignedParams;
		}

		/// <summary>
		/// Aligns the floating sources and recipients of the selected components parameter to it in X and Y
		/// </summary>
		private static List<IGH_Param> AlignComponentConnection(IGH_Param parm, bool Yonly = false, GH_UndoRecord undoRecord = null)
		{
		    // get a copy of the selected parameters list of sources and recipients
			var prms = CopyList(parm.Sources.ToList());
            // Sources and recipients go into one list, so a floating parameter wired both ways to
            // this port is visited twice; the second move lands on the same point.
            prms.AddRange(CopyList(parm.Recipients.ToList()));

            // list of the parameters that were aligned to the param
            List<IGH_Param> alignedParams = new List<IGH_Param>();

			// With OnlyConnected set an unwired port returns early. Otherwise the empty loop below
			// gives the same empty result.
			if (prms.Count == 0 && OnlyConnected) return alignedParams;

            // get the param pivot
            PointF parmPivot = parm.Attributes.Pivot;

            // loop over source/recipient parameters and move only the floating ones
            foreach (IGH_Param prm in prms)
            {
                // if the parameter is not a floating parameter skip it
                if (prm.Kind != GH_ParamKind.floating) continue;

                // get the pivot and the bounding centre of the neighbor that is being aligned
                PointF NeighborPivot = prm.Attributes.Pivot;
                // The pivot is not always the centre of the bounds. Keeping the pivot-to-centre
                // offset makes the neighbour's visual centre land on the port, not its pivot.
                PointF NeighborCenter = BoundingCentroid(prm.Attributes.Bounds);
                
                // calculate the offset between the neighbor pivot and the centre of its bounds
                float distanceX = NeighborPivot.X - NeighborCenter.X;
                // For example, a pivot at (10, 20) with a bounds centre of (10, 18.4) gives
                // distanceY = 1.6, so the neighbour is placed 1.6 units below the port's Y.
                float distanceY = NeighborPivot.Y - NeighborCenter.Y;

                // Offsets under one unit are treated as rounding noise. Zeroing them snaps the
                // neighbour exactly onto the port's Y.
                if (Math.Abs(distanceY) < 1) distanceY = 0;

                // record the move event  BEFORE we make it
			    if (undoRecord != null)
			    {
			        // The pivot action stores the current position, so it must be created before
			        // the pivot changes, or undo would restore the new spot.
			        var pivotAction = new GH_PivotAction(prm);
			        undoRecord.AddAction(pivotAction);
			    }
                // move the parameter
			    if (Yonly)	prm.Attributes.Pivot = new PointF(prm.Attributes.Pivot.X, parmPivot.Y + distanceY);
			    else prm.Attributes.Pivot = new PointF(parmPivot.X + distanceX, parmPivot.Y + distanceY);

                // select the parameter
                prm.Attributes.Selected = true;

                // force GH to layout the update of the parameter in real time
                prm.Attributes.ExpireLayout();
                // The layout is expired and then rebuilt so the bounds follow the new pivot at
                // once. AlignParams reads these bounds afterwards.
                prm.Attributes.PerformLayout();

                // add the param to the list of parameters that were aligned
                alignedParams.Add(prm);
                
            }
            // returns list of params that were actually moved
            return alignedParams;
		}
		#endregion
	}
    #endregion
}
