using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;
using System.Drawing;

namespace HF_TidyCanvas.Classes
{
  public class HF_AlignSelectedParams : HF_ParameterUtils
  {
    public static void AlignSelectedParms()
    {
      HF_ParameterUtils.UpdateSelection();

      // Selected objects are first reduced to their roots, and alignment starts only from those.
      HF_DepthFirstSearch dFS = new HF_DepthFirstSearch(HF_ParameterUtils.SelectedObjects);
      List<IGH_DocumentObject> roots = dFS.FindAllSelectedRoot();

      AlignSelectedParms(roots);

    }
    /// <summary>
    /// A parameter owned by a component gives back that component; a free-standing parameter gives
    /// back itself.
    /// </summary>
    public static IGH_DocumentObject GetTopLevel(IGH_Param param)
    {
      if (param.Attributes.IsTopLevel)
        return param;

      return param.Attributes.GetTopLevel.DocObject;
    }
    static void AlignSelectedParms(List<IGH_DocumentObject> objs)
    {
      GH_UndoRecord myundorecord = new GH_UndoRecord("Align Selected Parameters");

      foreach (IGH_DocumentObject obj in objs)
      {
        // Look for Recipient parameters on outputs and align to parameter they connect to
        if (obj is GH_Component)
        {
          // For a component the walk starts from every output parameter; a lone parameter starts
          // from itself.
          GH_Component comp = obj as GH_Component;
          foreach (IGH_Param param in comp.Params.Output)
          {
            // Start recursion with component outputs
            AlignRecipParam(param, myundorecord);

          }

        }
        else if (obj is IGH_Param)
        {
          IGH_Param param = obj as IGH_Param;
          AlignRecipParam(param, myundorecord);

        }
      }

      // The record is only registered when some parameter moved, so a pass with no change leaves
      // no empty undo step.
      if (myundorecord.ActionCount > 0)
      {
        GH_Document ghdoc = Instances.ActiveCanvas.Document;
        ghdoc.UndoUtil.RecordEvent(myundorecord);
      }
    }

    /// <summary>
    /// This method attempts to find valid source objects and align the selected recipients 
    /// to the closest connected source object.
    /// </summary>
    /// <param name="parm"></param>
    /// <param name="undoRecord"></param>
    static void AlignRecipParam(IGH_Param parm, GH_UndoRecord undoRecord)
    {
      // reorder occurs within each call of AlignParams

      List<IGH_Param> sortedRecipients = SortRecipParamsByY(parm);
      if(sortedRecipients.Count > 0)
      {
        // Only the nearest recipient is used. If it is a component input, the current parameter
        // moves to it; otherwise that recipient moves to the current parameter.
        var keepParam = sortedRecipients[0];

        // Take precedence of component inputs
        if (keepParam.Kind == GH_ParamKind.input)
          AlignParams(keepParam, parm, undoRecord);

        else
          AlignParams(parm, sortedRecipients[0], undoRecord);

      }      

      // iterate recursively
      foreach (var recip in parm.Recipients)
      {
        // The walk stops at component inputs, so components are never moved and each chain ends at
        // the first component.
        if (recip.Kind == GH_ParamKind.input)
          continue;

        AlignRecipParam(recip, undoRecord);
      }
    }

    /// <summary>
    /// Sorts all recipient descriptions of a component or desccription asc based on Y distance
    /// </summary>
    /// <param name="sourceParam"></param>
    /// <returns></returns>
    static List<IGH_Param> SortRecipParamsByY(IGH_Param sourceParam)
    {
      // Distances are measured from the pivot, while AlignParams aligns to the bounds centre, so
      // the two can differ.
      float parentY = sourceParam.Attributes.Pivot.Y;

      // SortedDictionary keeps keys ascending, so the first value is the nearest recipient.
      SortedDictionary<float, IGH_Param> parmDic = new SortedDictionary<float, IGH_Param>();
      foreach (IGH_Param parm in sourceParam.Recipients)
      {
        if (parm.Kind == GH_ParamKind.input)
        {
          IGH_DocumentObject topParm = GetTopLevel(parm);
        }
        else if(parm.Kind == GH_ParamKind.floating)
        {
          // Floating recipients that feed an input on a selected component are skipped, so the
          // component input stays the one that decides the row.
          if (ConnectsToWhichInputParam(parm) != null) 
            continue;

        }

        // The key is the absolute vertical gap to the source pivot, so recipients above and below
        // rank together. A source at Y 100 puts recipients at 90 and 112 in order 10, 12.
        float tempY = Math.Abs(parm.Attributes.Pivot.Y - parentY);

        // Create unique dictionary keys
        if (parmDic.ContainsKey(tempY))
        {
          while (parmDic.ContainsKey(tempY))
          {
            // Equal Y distances would collide as dictionary keys, so each tie moves up by 1 until
            // free. With distances 4, 4, 4 the keys become 4, 5, 6, which keeps every recipient
            // but puts later ties behind nearer ones.
            tempY++;
          }
        }

        parmDic.Add(tempY, parm);

      }

      // asc sort (.Values asc)
      List<IGH_Param> ordered = new List<IGH_Param>(parmDic.Values);
      return ordered;

    }
    /// <summary>
    /// Checks if recipient param connects any one of the selected params
    /// </summary>
    /// <param name="sourceParam"></param>
    /// <returns></returns>
    static IGH_Param ConnectsToWhichInputParam(IGH_Param sourceParam)
    {
      foreach (var recip in sourceParam.Recipients)
      {
        
        if (recip.Kind == GH_ParamKind.input)
        {
          IGH_DocumentObject topParm = GetTopLevel(recip);
          if (SelectedObjects.Contains(topParm) && topParm is IGH_Component)
          {
            return recip;
          }
        }

      }

      return null;
    }

    /// <summary>
    /// Aligns the target parameter to the vertical center of the source parameter.
    /// </summary>
    /// <param name="sourceParm"></param>
    /// <param name="targetParm"></param>
    /// <param name="undoRecord"></param>
    static void AlignParams(IGH_Param sourceParm, IGH_Param targetParm, GH_UndoRecord undoRecord)
    {
      // Target Y is the vertical centre of the source bounds. Top 40 and height 20 give 50.
      float newY = sourceParm.Attributes.Bounds.Top + sourceParm.Attributes.Bounds.Height / 2;

      // Correct for minor GH_Pivot discrepancies that can pile up
      PointF pivot = targetParm.Attributes.Pivot;

      // Align pivot if difference is beyond a threshold
      if (Math.Abs(newY - pivot.Y) < 0.1)
        return;

      // The pivot action is added before the move so that undo returns the earlier position.
      GH_PivotAction undoAction = new GH_PivotAction(targetParm);
      undoRecord.AddAction(undoAction);
      targetParm.Attributes.Pivot = new PointF(pivot.X, newY);
      targetParm.Attributes.Selected = true;

      // Changing the pivot alone leaves the old layout, so the layout is expired and rebuilt at
      // the new position.
      targetParm.Attributes.ExpireLayout();
      targetParm.Attributes.PerformLayout();

      return;
    }

    /// <summary>
    /// True as soon as any recipient is not floating.
    /// </summary>
    static bool IsComponentInput(IGH_Param parm)
    {
      foreach (IGH_Param p in parm.Recipients)
      {
        if (p.Kind != GH_ParamKind.floating)
        { 
          return true;
        }
      }
      return false;

    }

    static void SortComponents(List<IGH_Param> components, bool up = false)
    {
      float[] ys;
      if (up)
        ys = components.Select(c => c.Attributes.Pivot.Y).ToArray();

      else
        ys = components.Select(c => c.Attributes.Pivot.X).ToArray();

      IGH_Param[] arr = components.ToArray();
      // Array.Sort reorders the parameters in step with their coordinates: Y when up is true,
      // otherwise X.
      Array.Sort(ys, arr);

      components = new List<IGH_Param>(arr);
    }
 }
}
