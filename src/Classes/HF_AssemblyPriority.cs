/*
 * Adds an "AutoGraph" drop-down to the Grasshopper editor's menu strip once a canvas exists, and
 * routes each item's click to a layout, alignment or parameter-editing tool. PriorityLoad
 * subscribes to CanvasCreated, RegisterMenuItems unsubscribes and calls CreateTidyMenu, which
 * finds the menu strip, fills the items through SetMenuItems and hooks AggregateMenuItems. The
 * items live in static fields and a static list that both the drop-down and the shortcut
 * aggregation read, so SetMenuItems must run before shortcuts are collected. Wiring edits are
 * scheduled as solution callbacks, while alignment and chimney actions run directly inside the
 * click.
 */
using System;
using Grasshopper.Kernel;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper;
using Grasshopper.Kernel.Undo;
using System.Collections.Generic;

namespace HF_TidyCanvas.Classes
{
  public class HF_AssemblyPriority : GH_AssemblyPriority
  {
    /// <summary>
    /// Static so that the click handlers and AggregateMenuItems, which run outside any instance
    /// call, reach the same items; menuItems stays null until SetMenuItems runs.
    /// </summary>
    static ToolStripMenuItem dummyItem, showGraph, insertLeft, insertRight, insertComp, remSelParm, alignCompParms, alignConnParms, createChimney;
    static List<ToolStripMenuItem> menuItems;

    public override GH_LoadingInstruction PriorityLoad()
    {
      // The menu is built only when a canvas is created, because the document editor and its menu
      // strip are needed; returning Proceed lets the plug-in keep loading.
      Instances.CanvasCreated += RegisterMenuItems;

      return GH_LoadingInstruction.Proceed;
    }
    protected void RegisterMenuItems(GH_Canvas canvas)
    {

      // Unsubscribing first ensures that later canvases don't add the menu a second time.
      Instances.CanvasCreated -= RegisterMenuItems;

      GH_DocumentEditor editor = Instances.DocumentEditor;
      if (editor != null)
      {
        CreateTidyMenu(editor, canvas);
      }
    }
    void CreateTidyMenu(GH_DocumentEditor editor, GH_Canvas canvas)
    {
      if (editor == null) return;

      GH_MenuStrip menu = null;
      // Takes the first child control that is a GH_MenuStrip; if the editor has none, the method
      // returns without adding anything.
      foreach (Control c in editor.Controls)
      {
        menu = c as GH_MenuStrip;
        if (menu != null)
        {
          break;
        }
      }

      if (menu == null) return;

      ToolStripMenuItem tidyItem = new ToolStripMenuItem();
      tidyItem.Text = "AutoGraph";



      // SetMenuItems must come before AddRange, since it is what fills menuItems.
      SetMenuItems(canvas);
      tidyItem.DropDownItems.AddRange(menuItems.ToArray());
      menu.Items.Add(tidyItem);

      // Subscribed only after menuItems is filled, so AggregateMenuItems never iterates a null
      // list.
      GH_DocumentEditor.AggregateShortcutMenuItems += AggregateMenuItems;
    }

    static void SetMenuItems(GH_Canvas canvas)
    {
      GH_Document doc = canvas.Document;
      // A new empty list is assigned on each call, so every Contains check below finds nothing and
      // each of the eight items is created and added in order.
      menuItems = new List<ToolStripMenuItem>();
      //Doesn't make sense to have a dummy button, but for some reason there is a bug with ghshortcuts when they are the final button
      if (!menuItems.Contains(dummyItem))
      {
        dummyItem = new ToolStripMenuItem()
        {
          Text = "Dummy Click",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.D,
          ToolTipText = "Dummy Click"
        };
        // Removing the handler before adding it keeps exactly one Click subscription per item,
        // even if this block runs again on the same item.
        dummyItem.Click -= dummyClick;
        dummyItem.Click += dummyClick;
        menuItems.Add(dummyItem);
      }
      //tidys
      if (!menuItems.Contains(showGraph))
      {
        showGraph = new ToolStripMenuItem()
        {
          Text = "Show Layout Algorithm Viewer",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.L,
          ToolTipText = "Launch the graphical canvas organizer to rearrange the objects on your canvas"
        };
        showGraph.Click -= ShowGraphClick;
        showGraph.Click += ShowGraphClick;
        menuItems.Add(showGraph);
      }

      //connect new Params
      if (!menuItems.Contains(insertLeft))
      {
        insertLeft = new ToolStripMenuItem()
        {
          Text = "Add param left",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.LButton | Keys.MButton | Keys.Space,
          ToolTipText = "Insert description parameters to the left of selected objects"
        };
        insertLeft.Click -= InsertLeftClick;
        insertLeft.Click += InsertLeftClick;
        menuItems.Add(insertLeft);
      }
      if (!menuItems.Contains(insertRight))
      {
        insertRight = new ToolStripMenuItem()
        {
          Text = "Add param right",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space,
          ToolTipText = "Insert description parameters to the right of selected objects"
        };
        insertRight.Click -= InsertRightClick;
        insertRight.Click += InsertRightClick;
        menuItems.Add(insertRight);
      }
      if (!menuItems.Contains(insertComp))
      {
        insertComp = new ToolStripMenuItem()
        {
          Text = "Add component parameters",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.P,
          ToolTipText = "Add params to all connected component parameters"
        };
        insertComp.Click -= InsertCompClick;
        insertComp.Click += InsertCompClick;
        menuItems.Add(insertComp);
      }
      if (!menuItems.Contains(remSelParm))
      {
        remSelParm = new ToolStripMenuItem()
        {
          Text = "Remove selected params",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.Back | Keys.Space,
          ToolTipText = "Remove all selected description parameters and reconnects the remaining wires"
        };
        remSelParm.Click -= RemSelParmClick;
        remSelParm.Click += RemSelParmClick;
        menuItems.Add(remSelParm);
      }

      if (!menuItems.Contains(alignCompParms))
      {
        alignCompParms = new ToolStripMenuItem()
        {
          Text = "Align component parameters",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.RButton | Keys.MButton | Keys.Space,
          ToolTipText = "Align all input and output parameter objects to the connected parameters of a component"
        };
        alignCompParms.Click -= AlignCompParmsClick;
        alignCompParms.Click += AlignCompParmsClick;
        menuItems.Add(alignCompParms);
      }
      if (!menuItems.Contains(alignConnParms))
      {
        alignConnParms = new ToolStripMenuItem()
        {
          Text = "Align all connected parameters",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.A
        };
        alignConnParms.ToolTipText = "This will not modify parameters that connect to components";
        alignConnParms.Click -= AlignConnParmsClick;
        alignConnParms.Click += AlignConnParmsClick;
        menuItems.Add(alignConnParms);
      }
      if (!menuItems.Contains(createChimney))
      {
        createChimney = new ToolStripMenuItem()
        {
          Text = "Create Chimney",
          ShortcutKeys = Keys.Control | Keys.Alt | Keys.C,
          ToolTipText = "Create two columns of components, all aligned to the center of the column"
        };
        createChimney.Click -= CreateChimneyClick;
        createChimney.Click += CreateChimneyClick;
        menuItems.Add(createChimney);
      }
    }
    /// <summary>
    /// Runs the same graph tool as ShowGraphClick; its only difference is the Ctrl+Alt+D shortcut.
    /// </summary>
    static void dummyClick(object sender, EventArgs e)
    {
      GH_Document doc = Instances.ActiveCanvas.Document;

      HF_CanvasGraph.RunGraphTool(doc);
    }
    static void ShowGraphClick(object sender, EventArgs e)
    {
      GH_Document doc = Instances.ActiveCanvas.Document;

      HF_CanvasGraph.RunGraphTool(doc);
    }
    static void RemSelParmClick(object sender, EventArgs e)
    {
      GH_Document doc = Instances.ActiveCanvas.Document;

      // Edits that change wiring run through ScheduleSolution with a 1 ms delay, so they happen in
      // the document's solution callback and not inside the click. Without a document nothing
      // runs.
      doc?.ScheduleSolution(1, HF_DescriptionManager.RemoveSelectedParameters);
    }

    static void InsertLeftClick(object sender, EventArgs e)
    {
      GH_Document doc = Instances.ActiveCanvas.Document;
      // A null document skips scheduling, so nothing is inserted.
      doc?.ScheduleSolution(1, HF_DescriptionManager.InsertDescriptionsLeft);
    }
    static void InsertRightClick(object sender, EventArgs e)
    {
      GH_Document doc = Instances.ActiveCanvas.Document;

      doc?.ScheduleSolution(1, HF_DescriptionManager.InsertDescriptionsRight);
    }
    static void InsertCompClick(object sender, EventArgs e)
    {
      GH_Document doc = Instances.ActiveCanvas.Document;

      doc?.ScheduleSolution(1, HF_DescriptionManager.InsertDescriptionsComponent);
    }

    /// <summary>
    /// Returns without a document; unlike the wiring edits, the alignment runs immediately inside
    /// the click.
    /// </summary>
    static void AlignCompParmsClick(object sender, EventArgs e)
    {
      if (Instances.ActiveCanvas.Document == null) return;
      HF_AlignComponentParam.AlignComponentsConnections(true);
    }
    static void AlignConnParmsClick(object sender, EventArgs e)
    {
      if (Instances.ActiveCanvas.Document == null) return;
      // AlignSelectedParms refreshes the selection, finds its roots by depth-first search, moves
      // recipient parameter pivots and records a single undo event only when at least one pivot
      // moved; the refresh afterwards redraws the new positions.
      HF_AlignSelectedParams.AlignSelectedParms();
      Instances.ActiveCanvas.Refresh();
    }
    static void CreateChimneyClick(object sender, EventArgs e)
    {
      // The chimney layout runs directly in the click, followed by a canvas refresh so the moved
      // objects are drawn.
      HF_Chimney.Run();

      Instances.ActiveCanvas.Refresh();
    }

    /// <summary>
    /// Called when the editor gathers shortcut items; appending each non-null item from menuItems
    /// lets its ShortcutKeys work on the canvas even while the drop-down is closed.
    /// </summary>
    static void AggregateMenuItems(object sender, GH_MenuShortcutEventArgs e)
    {

      foreach (ToolStripMenuItem tsMenuItem in menuItems)
      {
        if (tsMenuItem != null)
          e.AppendItem(tsMenuItem);
      }
    }
  }
}
