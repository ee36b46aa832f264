/*
 * Lets the user choose a GraphShape layout algorithm, row spacing and Sugiyama position mode for
 * the graph held in a MainWindowViewModel, and redraws the graph through PocGraphLayout after each
 * change. Settings flow from the toolbar controls into the view model, then through Relayout into
 * the layout control; each change handler returns early when the value has not changed. On a
 * button press, Vertices and CollRoutePoints are rebuilt from the current layout just before the
 * matching event is raised, so listeners read them inside their handler. Context changes of the
 * given document, and of each document later shown on the canvas, are passed on through
 * OnDocContextChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AutoGraphUI.Classes;
using GraphShape.Algorithms.Layout;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace AutoGraphUI
{
    /// <summary>
    /// The layout window: shows the graph of the selected objects laid out by the chosen algorithm,
    /// and hands the laid-out vertices and edge route points to the plug-in through its buttons.
    /// </summary>
    public class MainWindow : Window
    {
        /// <summary>
        /// Supplies the algorithm names listed in the combo box and builds parameters when the
        /// algorithm changes.
        /// </summary>
        private readonly StandardLayoutAlgorithmFactory<PocVertex, PocEdge, PocGraph> factory = new StandardLayoutAlgorithmFactory<PocVertex, PocEdge, PocGraph>();
        private readonly ComboBox algorithmBox;
        /// <summary>
        /// Offers position modes -1 to 3 as boxed ints; PositionModeChanged unboxes the selection
        /// back to int.
        /// </summary>
        private readonly ComboBox positionModeBox = new ComboBox { ItemsSource = new[] { -1, 0, 1, 2, 3 } };
        private readonly TextBox rowSpacingBox = new TextBox { Width = 50 };
        private MainWindowViewModel viewModel;

        public event EventHandler<ButtonClickedEventArgs> OnUseThisClicked;
        public event EventHandler OnUpdateClicked;
        public event EventHandler OnAlignParamsClicked;
        public event EventHandler<GH_DocContextEventArgs> OnDocContextChanged;

        public MainWindow(MainWindowViewModel viewModel, GH_Document doc)
        {
            Doc = doc;
            Title = "Layout Algorithm Viewer";
            Width = 900;
            Height = 600;
            algorithmBox = new ComboBox { ItemsSource = factory.AlgorithmTypes };

            var insertBox = new CheckBox { Content = "Insert descriptions" };
            insertBox.Checked += (s, e) => insertDescriptions = true;
            insertBox.Unchecked += (s, e) => insertDescriptions = false;
            algorithmBox.SelectionChanged += AlgorithmChanged;
            positionModeBox.SelectionChanged += PositionModeChanged;
            // Row spacing is read only when the box loses focus, so a half-typed number never
            // triggers a layout.
            rowSpacingBox.LostFocus += RowSpacingChanged;

            var toolbar = new WrapPanel();
            foreach (UIElement element in new UIElement[]
            {
                new Label { Content = "Algorithm" }, algorithmBox, new Label { Content = "Row spacing" }, rowSpacingBox,
                new Label { Content = "Position mode" }, positionModeBox, insertBox,
                NewButton("Update", "Update", (s, e) => OnUpdateClicked?.Invoke(this, EventArgs.Empty)),
                NewButton("AlignParams", "Align params", AlignParamsClicked),
                NewButton("UseLayout", "Use layout", UseClicked),
                NewButton("UseLayoutClose", "Use layout and close", UseClicked),
            })
                toolbar.Children.Add(element);

            var dock = new DockPanel();
            DockPanel.SetDock(toolbar, Dock.Top);
            dock.Children.Add(toolbar);
            dock.Children.Add(new ScrollViewer { Content = GraphLayedOut, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = dock;

            // Assigned after the handlers above are attached; the setter's control changes fire
            // them, and they return early because the view model already holds the same values.
            ViewModel = viewModel;

            // A load of this or another document reaches the plug-in, which closes the window.
            doc.ContextChanged += RelayContextChanged;
            Instances.ActiveCanvas.DocumentChanged += CanvasDocumentChanged;
            // Detaches from the canvas on close, so a closed window stops subscribing to documents
            // shown later.
            Closed += (s, e) => Instances.ActiveCanvas.DocumentChanged -= CanvasDocumentChanged;
        }

        public GH_Document Doc { get; }

        public PocGraphLayout GraphLayedOut { get; } = new PocGraphLayout();

        /// <summary>One "guid,x,y" for each vertex, at its laid-out centre.</summary>
        public List<string> Vertices { get; private set; } = new List<string>();

        /// <summary>Per edge ID, one "id,x,y,sourceObject,targetObject,sourceParam,targetParam" for each route point.</summary>
        public NameValueCollection CollRoutePoints { get; set; } = new NameValueCollection();

        public bool DescriptionsHaveBeenInserted { get; set; }

        public bool insertDescriptions { get; set; }

        public MainWindowViewModel ViewModel
        {
            get => viewModel;
            set
            {
                // Stored before the controls are set, so the SelectionChanged handlers these
                // assignments raise see equal values and skip a second layout.
                viewModel = value;
                algorithmBox.SelectedItem = value.LayoutAlgorithmType;
                positionModeBox.SelectedItem = value.PositionMode;
                rowSpacingBox.Text = value.RowSpacing.ToString();
                Relayout();
            }
        }

        private static Button NewButton(string name, string text, RoutedEventHandler click)
        {
            var button = new Button { Name = name, Content = text, Margin = new Thickness(4, 0, 0, 0) };
            button.Click += click;
            return button;
        }

        private void Relayout()
        {
            // Row spacing and position mode reach only Sugiyama parameters; for other algorithms
            // they stay in the view model.
            if (viewModel.LayoutParameters is SugiyamaLayoutParameters sugiyama)
            {
                sugiyama.LayerGap = viewModel.RowSpacing;
                sugiyama.PositionMode = viewModel.PositionMode;
            }
            GraphLayedOut.LayoutAlgorithmType = viewModel.LayoutAlgorithmType;
            GraphLayedOut.LayoutParameters = viewModel.LayoutParameters;
            // Set last: assigning Graph runs the layout with the algorithm type and parameters set
            // just above.
            GraphLayedOut.Graph = viewModel.Graph;
        }

        private void AlgorithmChanged(object sender, SelectionChangedEventArgs e)
        {
            var algorithm = (string)algorithmBox.SelectedItem;
            // A null selection, or the algorithm already in use, changes nothing.
            if (algorithm == null || algorithm == viewModel.LayoutAlgorithmType) return;
            viewModel.LayoutAlgorithmType = algorithm;
            viewModel.LayoutParameters = factory.CreateParameters(algorithm, viewModel.LayoutParameters);
            Relayout();
        }

        private void PositionModeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (positionModeBox.SelectedItem == null || (int)positionModeBox.SelectedItem == viewModel.PositionMode) return;
            viewModel.PositionMode = (int)positionModeBox.SelectedItem;
            Relayout();
        }

        private void RowSpacingChanged(object sender, RoutedEventArgs e)
        {
            // Text that does not parse as a double in the current culture is ignored and left in
            // the box; "120" sets the spacing to 120 and lays out again, "12o" does nothing.
            if (!double.TryParse(rowSpacingBox.Text, out double spacing) || spacing == viewModel.RowSpacing) return;
            viewModel.RowSpacing = spacing;
            Relayout();
        }

        private void FillVertices()
        {
            // Replaces the list with one "ID,X,Y" per vertex from its laid-out centre.
            Vertices = GraphLayedOut.VertexPositions.Select(p => string.Format("{0},{1},{2}", p.Key.ID, p.Value.X, p.Value.Y)).ToList();
        }

        private void AlignParamsClicked(object sender, RoutedEventArgs e)
        {
            FillVertices();
            // Only Vertices is refreshed here; CollRoutePoints keeps what the last use click left.
            OnAlignParamsClicked?.Invoke(this, EventArgs.Empty);
        }

        private void UseClicked(object sender, RoutedEventArgs e)
        {
            FillVertices();
            // A fresh collection each time, because NameValueCollection.Add appends to an existing
            // key and would pile up old points.
            CollRoutePoints = new NameValueCollection();
            foreach (PocEdge edge in GraphLayedOut.Graph.Edges)
            {
                foreach (Point point in GraphLayedOut.GetEdgeControl(edge).RoutePoints)
                {
                    // All points of one edge land under its ID in route order; an edge "0" with
                    // two bends gives two strings under key "0". Edges without route points add no
                    // key.
                    CollRoutePoints.Add(edge.ID, string.Format("{0},{1},{2},{3},{4},{5},{6}", edge.ID, point.X, point.Y, edge.Source.ID, edge.Target.ID, edge.SourceParam, edge.TargetParam));
                }
            }
            // The sender is passed on so the listener can tell the two use buttons apart by Name.
            OnUseThisClicked?.Invoke(this, new ButtonClickedEventArgs((Button)sender));
        }

        private void CanvasDocumentChanged(object sender, GH_CanvasDocumentChangedEventArgs e)
        {
            if (e.NewDocument == null) return;
            // Removing first keeps a single subscription when the same document is shown again;
            // removing an unattached handler does nothing.
            e.NewDocument.ContextChanged -= RelayContextChanged;
            e.NewDocument.ContextChanged += RelayContextChanged;
        }

        private void RelayContextChanged(object sender, GH_DocContextEventArgs e)
        {
            OnDocContextChanged?.Invoke(this, e);
        }
    }
}
