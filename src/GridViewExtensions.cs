using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Foundation.ExtensionMethods;

namespace Foundation
{
    /// <summary>
    ///Contains a set of extension methods that allow customization of the ListView control.
    /// </summary>    
    public static class GridViewExtensions
    {
        /// <summary>
        /// Get/set the ListView Column's owner ListView
        /// </summary>
        public static readonly DependencyProperty OwnerProperty =
            DependencyProperty.RegisterAttached(
                "Owner",
                typeof(ListView),
                typeof(GridViewExtensions),
                new PropertyMetadata(null));

        /// <summary>
        /// Get the owner ListView of the ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static ListView GetOwner(this GridViewColumn obj)
        {
            return (ListView)obj.GetValue(OwnerProperty);
        }

        /// <summary>
        /// Set the owner ListView of the ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetOwner(this GridViewColumn obj, ListView value)
        {
            obj.SetValue(OwnerProperty, value);
        }

        /// <summary>
        /// Get/set the visibility of a ListView Column
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached(
                "IsVisible",
                typeof(bool),
                typeof(GridViewExtensions),
                new PropertyMetadata(true,
                    (o, args) =>
                    {
                        GridViewColumn column = o as GridViewColumn;
                        if (column == null) return;

                        ListView listView = column.GetOwner();
                        if (listView == null) return;

                        GridView gridView = listView.View as GridView;
                        if (gridView == null) return;

                        // Hiding removes the column from the GridView; the column object and its
                        // settings stay, ready to be shown again.
                        if (gridView.Columns.Contains(column) && args.NewValue.Equals(false))
                        {
                            gridView.Columns.Remove(column);
                        }

                        if (!gridView.Columns.Contains(column) && args.NewValue.Equals(true))
                        {
                            // The column returns to its stored Index. With A, B and C at 0, 1 and
                            // 2, hiding B renumbers C to 1 while B keeps 1, so showing B inserts
                            // it at 1 and restores A, B, C.
                            int index = column.GetIndex();

                            // An Index of -1, the default, or one past the end appends the column.
                            if (index < 0 || index >= gridView.Columns.Count)
                            {
                                gridView.Columns.Add(column);
                            }
                            else
                            {
                                gridView.Columns.Insert(index, column);
                            }
                        }
                    }));

        /// <summary>
        /// Get the visibility of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static bool GetIsVisible(this GridViewColumn obj)
        {
            return (bool)obj.GetValue(IsVisibleProperty);
        }

        /// <summary>
        /// Set the visibility of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetIsVisible(this GridViewColumn obj, bool value)
        {
            obj.SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Get/set whether the ListView sorting is multicolumn. 
        /// In default the ListView sorting is single column.
        /// </summary>
        public static readonly DependencyProperty MulticolumnSortingProperty =
            DependencyProperty.RegisterAttached("MulticolumnSorting", typeof(bool), typeof(GridViewExtensions),
                                                new PropertyMetadata(false));

        /// <summary>
        /// Get whether the ListView sorting is multicolumn. 
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static bool GetMulticolumnSorting(this ListView obj)
        {
            return (bool)obj.GetValue(MulticolumnSortingProperty);
        }

        /// <summary>
        /// Set whether the sorting is multicolumn
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetMulticolumnSorting(this ListView obj, bool value)
        {
            obj.SetValue(MulticolumnSortingProperty, value);
        }

        /// <summary>
        /// Get/set the collection of SortDescription
        /// </summary>
        public static readonly DependencyProperty SortDescriptionCollectionProperty =
            DependencyProperty.RegisterAttached(
                "SortDescriptionCollection",
                typeof(object),
                typeof(GridViewExtensions),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (o, e) =>
                    {
                        ListView listView = o as ListView;
                        if (listView == null) return;

                        // The restore waits for Loaded because a header needs an adorner layer
                        // before a glyph can be added. A handler is added on every value change,
                        // and each one captures its own change arguments. Once its value has been
                        // replaced, it removes itself on the next Loaded, so only the newest one
                        // restores.
                        RoutedEventHandler restore = null;
                        listView.Loaded += restore = (sender, args) =>
                        {
                            if (GetSortDescriptionCollection(listView) != e.NewValue)
                            {
                                listView.Loaded -= restore;
                                return;
                            }

                            // This is a reference comparison: the restore is skipped when the same
                            // object is set again or the value is cleared.
                            if (e.OldValue == e.NewValue || e.NewValue == null)
                                return;

                            // The value must be enumerable; a Dictionary<string, string> of
                            // property name to direction name works. Elements of any other type
                            // are skipped.
                            var sortPairs = (e.NewValue as IEnumerable).OfType<KeyValuePair<string, string>>().ToList();

                            // Cleared first so the stored list replaces the view's sort rather
                            // than adding to it.
                            listView.Items.SortDescriptions.Clear();
                            listView.Items.SortDescriptions.AddRange(sortPairs.Select(i =>
                            {
                                // Enum.Parse is case-sensitive and throws on any name other than
                                // "Ascending" or "Descending".
                                var direction = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), i.Value);
                                return new SortDescription(i.Key, direction);
                            }));

                            // Ensures the property holds a dictionary rather than null at this
                            // point.
                            object sortedItems = GetSortDescriptionCollection(listView) ??
                                                 new Dictionary<string, string>();
                            SetSortDescriptionCollection(listView, sortedItems);

                            var sortDescriptionCollection = listView.Items.SortDescriptions;
                            var gridView = listView.View as GridView;

                            if (gridView == null) return;

                            // Restores the glyph for each column whose PropertyName is in the
                            // restored sort. Only headers given as GridViewColumnHeader objects
                            // can carry a glyph; a plain string header is skipped.
                            foreach (GridViewColumn c in gridView.Columns)
                            {
                                string propertyName = GetPropertyName(c);
                                if (propertyName == null) continue;

                                if (sortDescriptionCollection.All(d => d.PropertyName != propertyName)) continue;

                                var header = c.Header as GridViewColumnHeader;
                                if (header == null) continue;

                                SortDescription sd = sortDescriptionCollection.First(d => d.PropertyName == propertyName);
                                ListSortDirection dir = sd.Direction;

                                // The glyph of an earlier load is removed first, so a reload
                                // never stacks a second one.
                                header.RemoveSortGlyph();
                                if (GetShowSortGlyph(listView)) AddSortGlyph(header, dir, dir == ListSortDirection.Ascending
                                        ? GetSortGlyphAscending(listView)
                                        : GetSortGlyphDescending(listView));

                                listView.SetSortedColumnHeader(header);
                            }
                        };
                    }
                ));

        /// <summary>
        /// Get the collection of SortDescription
        /// </summary>
        public static object GetSortDescriptionCollection(DependencyObject obj)
        {
            return obj.GetValue(SortDescriptionCollectionProperty);
        }

        /// <summary>
        /// Set the collection of SortDescription
        /// </summary>
        public static void SetSortDescriptionCollection(DependencyObject obj, object value)
        {
            obj.SetValue(SortDescriptionCollectionProperty, value);
        }

        /// <summary>
        /// Get/set a generic ICommand which is invoked when a column header is clicked
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
                "Command",
                typeof(ICommand),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(null,
                    (o, e) =>
                    {
                        ItemsControl itemsControl = o as ItemsControl;
                        if (itemsControl == null) return;
                        // The click handler is shared with AutoSort. When AutoSort is on it has
                        // already attached the handler, so attaching it again would run each click
                        // twice, and removing it would stop sorting.
                        if (GetAutoSort(itemsControl)) return;

                        // Handlers change only on null to non-null transitions, so replacing one
                        // command with another keeps exactly one handler.
                        if (e.OldValue != null && e.NewValue == null)
                        {
                            itemsControl.RemoveHandler(ButtonBase.ClickEvent,
                                                       new RoutedEventHandler(ColumnHeader_Click));
                        }

                        if (e.OldValue == null && e.NewValue != null)
                        {
                            itemsControl.AddHandler(ButtonBase.ClickEvent,
                                                    new RoutedEventHandler(ColumnHeader_Click));
                        }
                    }
                ));

        /// <summary>
        /// Get the ICommand which is invoked when a column header is clicked
        /// </summary>
        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        /// <summary>
        /// Set the generic ICommand which is invoked when a column header is clicked
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Get/set whether the ListView is sorted automatically or not
        /// </summary>
        public static readonly DependencyProperty AutoSortProperty =
            DependencyProperty.RegisterAttached(
                "AutoSort",
                typeof(bool),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(false,
                    (o, e) =>
                    {
                        ListView listView = o as ListView;
                        if (listView == null) return;
                        // Mirrors the Command check: a set Command already owns the click handler,
                        // so AutoSort neither adds nor removes it, and the sort collection is left
                        // as it is.
                        if (GetCommand(listView) != null) return;

                        if ((bool)e.OldValue && !(bool)e.NewValue)
                        {
                            listView.RemoveHandler(ButtonBase.ClickEvent,
                                                   new RoutedEventHandler(ColumnHeader_Click));
                            // Turning AutoSort off clears the bound sort state to null.
                            SetSortDescriptionCollection(listView, null);
                        }

                        if (!(bool)e.OldValue && (bool)e.NewValue)
                        {
                            listView.AddHandler(ButtonBase.ClickEvent
                                                , new RoutedEventHandler(ColumnHeader_Click));
                            // Sorting starts from an empty sort state, which also reaches a
                            // two-way bound source.
                            SetSortDescriptionCollection(listView, new Dictionary<string, string>());
                        }
                    }
                ));

        /// <summary>
        /// Get whether the ListView is sorted automatically or not
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static bool GetAutoSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSortProperty);
        }

        /// <summary>
        /// Set whether the ListView is sorted automatically or not
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetAutoSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSortProperty, value);
        }

        /// <summary>
        /// Get/set the property/field of the class represented by the ListViewItem 
        /// which is used to sort the ListView
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.RegisterAttached(
                "PropertyName",
                typeof(string),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Get the property/field of the class represented by the ListViewItem 
        /// which is used to sort the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static string GetPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(PropertyNameProperty);
        }

        /// <summary>
        /// Set the property/field of the class represented by the ListViewItem 
        /// which is used to sort the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(PropertyNameProperty, value);
        }

        /// <summary>
        /// Get/set whether a glyph should be shown or not when sorting the ListView
        /// </summary>
        public static readonly DependencyProperty ShowSortGlyphProperty =
            DependencyProperty.RegisterAttached(
                "ShowSortGlyph",
                typeof(bool),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(true));

        /// <summary>
        /// Get whether a glyph is shown or not when sorting the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static bool GetShowSortGlyph(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowSortGlyphProperty);
        }

        /// <summary>
        /// Set whether a glyph should be shown or not when sorting the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetShowSortGlyph(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowSortGlyphProperty, value);
        }

        /// <summary>
        /// Get/set the ascending image glyph which is shown when sorting the ListView
        /// </summary>
        public static readonly DependencyProperty SortGlyphAscendingProperty =
            DependencyProperty.RegisterAttached(
                "SortGlyphAscending",
                typeof(ImageSource),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Get the ascending image glyph which is shown when sorting the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static ImageSource GetSortGlyphAscending(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(SortGlyphAscendingProperty);
        }

        /// <summary>
        /// Set the ascending image glyph which is shown when sorting the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetSortGlyphAscending(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(SortGlyphAscendingProperty, value);
        }

        /// <summary>
        /// Get/set the descending image glyph which is shown when sorting the ListView
        /// </summary>
        public static readonly DependencyProperty SortGlyphDescendingProperty =
            DependencyProperty.RegisterAttached(
                "SortGlyphDescending",
                typeof(ImageSource),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Get the descending image glyph which is shown when sorting the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static ImageSource GetSortGlyphDescending(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(SortGlyphDescendingProperty);
        }

        /// <summary>
        /// Set the descending image glyph which is shown when sorting the ListView
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetSortGlyphDescending(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(SortGlyphDescendingProperty, value);
        }

        private static readonly DependencyProperty SortedColumnHeaderProperty =
            DependencyProperty.RegisterAttached(
                "SortedColumnHeader",
                typeof(GridViewColumnHeader),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(null));

        private static GridViewColumnHeader GetSortedColumnHeader(this DependencyObject obj)
        {
            return (GridViewColumnHeader)obj.GetValue(SortedColumnHeaderProperty);
        }

        private static void SetSortedColumnHeader(this DependencyObject obj, GridViewColumnHeader value)
        {
            obj.SetValue(SortedColumnHeaderProperty, value);
        }

        private static void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // ClickEvent bubbles up from every button inside the list, so only clicks whose
            // original source is a column header are handled.
            GridViewColumnHeader columnHeader = e.OriginalSource as GridViewColumnHeader;

            // Not click on header but padding
            if (columnHeader == null || columnHeader.Column == null) return;

            string propertyName = GetPropertyName(columnHeader.Column);

            // Columns without a PropertyName are neither sorted nor passed to the command.
            if (string.IsNullOrEmpty(propertyName)) return;

            ListView listView = columnHeader.GetNearestVisualAncestor<ListView>();

            if (listView == null) return;

            ICommand command = GetCommand(listView);
            // A command takes precedence over AutoSort. If it cannot execute, the click does
            // nothing; it never falls back to sorting.
            if (command != null)
            {
                if (command.CanExecute(propertyName))
                {
                    // The command receives the column's PropertyName as its parameter.
                    command.Execute(propertyName);
                    return;
                }
            }
            else if (GetAutoSort(listView))
            {
                ApplySort(
                    propertyName,
                    listView,
                    columnHeader);
            }
        }

        /// <summary>
        /// Cycles one column through ascending, descending and unsorted. With MulticolumnSorting
        /// off, clicking Name three times gives [Name Ascending], then [Name Descending], then no
        /// sort. With it on and [Age Ascending] already set, clicking Name gives [Name Ascending,
        /// Age Ascending], because the newest column is inserted first and so becomes the primary
        /// key.
        /// </summary>
        private static void ApplySort(string propertyName, ListView listView, GridViewColumnHeader sortedColumnHeader)
        {
            ItemCollection itemCollection = listView.Items;
            // The cast requires the View to be a GridView; any other view throws here.
            GridView gridView = (GridView)listView.View;
            ListSortDirection dir = ListSortDirection.Ascending;

            if (itemCollection.SortDescriptions.Any(d => d.PropertyName == propertyName))
            {
                foreach (GridViewColumn c in gridView.Columns)
                {
                    var header = c.Header as GridViewColumnHeader;
                    if (header == null) continue;

                    string name = GetPropertyName(c);
                    if (propertyName == name)
                        RemoveSortGlyph(header);
                }

                SortDescription sd = itemCollection.SortDescriptions.First(d => d.PropertyName == propertyName);
                itemCollection.SortDescriptions.Remove(sd);

                // A column that was descending is dropped rather than flipped, which ends its
                // cycle. In single-column mode the rest is cleared too, and then the remaining or
                // empty set is published to the bound collection.
                if (sd.Direction == ListSortDirection.Descending)
                {
                    if (!listView.GetMulticolumnSorting())
                        itemCollection.SortDescriptions.Clear();

                    // Direction.ToString() yields "Ascending" or "Descending", the exact names
                    // Enum.Parse expects when the collection is read back on load.
                    Dictionary<string, string> sortedItems = listView.Items.SortDescriptions.ToDictionary(
                        d => d.PropertyName,
                        d => d.Direction.ToString());

                    SetSortDescriptionCollection(listView, sortedItems);

                    return;
                }

                // The column was ascending, so it is added back below as descending.
                dir = ListSortDirection.Descending;
            }

            if (!listView.GetMulticolumnSorting())
                itemCollection.SortDescriptions.Clear();

            // Inserting at 0 rather than adding makes the last clicked column the primary sort
            // key.
            itemCollection.SortDescriptions.Insert(0, new SortDescription(propertyName, dir));
            {
                Dictionary<string, string> sortedItems = listView.Items.SortDescriptions.ToDictionary(
                    d => d.PropertyName,
                    d => d.Direction.ToString());

                SetSortDescriptionCollection(listView, sortedItems);

                if (GetShowSortGlyph(listView))
                {
                    // Every header's glyph is removed before the sorted ones are added back, so a
                    // header never carries two glyphs and headers that left the sort lose theirs.
                    foreach (GridViewColumn c in gridView.Columns)
                    {
                        var header = c.Header as GridViewColumnHeader;
                        if (header == null) continue;

                        header.RemoveSortGlyph();

                        string name = GetPropertyName(c);

                        if (!itemCollection.SortDescriptions.Any(d => d.PropertyName == name))
                            continue;

                        dir = itemCollection.SortDescriptions.First(d => d.PropertyName == name).Direction;
                        header.AddSortGlyph(dir, dir == ListSortDirection.Ascending
                                                     ? GetSortGlyphAscending(listView)
                                                     : GetSortGlyphDescending(listView));
                    }
                }

                listView.SetSortedColumnHeader(sortedColumnHeader);
            }
        }

        /// <summary>
        /// Draws the sort glyph over a column header: the given image if there is one, otherwise a
        /// silver triangle.
        /// </summary>
        private class SortGlyphAdorner : Adorner
        {
            private readonly GridViewColumnHeader _columnHeader;
            private readonly ListSortDirection _direction;
            private readonly ImageSource _sortGlyph;

            public SortGlyphAdorner(GridViewColumnHeader columnHeader, ListSortDirection direction,
                                    ImageSource sortGlyph)
                : base(columnHeader)
            {
                _columnHeader = columnHeader;
                _direction = direction;
                _sortGlyph = sortGlyph;
            }

            private Geometry GetDefaultGlyph()
            {
                // The default glyph is a triangle 10 wide and 5 high whose right corner sits 3
                // from the header's right edge. For a 100 x 24 header, x1 = 87, x2 = 97, x3 = 92,
                // y1 = 9 and y2 = 14, so the descending glyph's apex is at (92, 14), pointing
                // down.
                double x1 = _columnHeader.ActualWidth - 13;
                double x2 = x1 + 10;
                double x3 = x1 + 5;
                double y1 = _columnHeader.ActualHeight / 2 - 3;
                double y2 = y1 + 5;

                // Swapping the y values moves the apex to the top so it points up for ascending;
                // in the example the apex moves to (92, 9).
                if (_direction == ListSortDirection.Ascending)
                {
                    double tmp = y1;
                    y1 = y2;
                    y2 = tmp;
                }

                PathSegmentCollection pathSegmentCollection = new PathSegmentCollection { new LineSegment(new Point(x2, y1), true), new LineSegment(new Point(x3, y2), true) };

                var pathFigure = new PathFigure(new Point(x1, y1), pathSegmentCollection, true);

                var pathFigureCollection = new PathFigureCollection { pathFigure };

                var pathGeometry = new PathGeometry(pathFigureCollection);

                return pathGeometry;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                if (_sortGlyph != null)
                {
                    // An image glyph gets a 10 x 10 box at the same right offset, centred
                    // vertically: for a 100 x 24 header it spans x 87 to 97 and y 7 to 17.
                    double x = _columnHeader.ActualWidth - 13;
                    double y = _columnHeader.ActualHeight / 2 - 5;
                    Rect rect = new Rect(x, y, 10, 10);
                    drawingContext.DrawImage(_sortGlyph, rect);
                }
                else
                {
                    // With a zero-width pen only the silver fill shows.
                    drawingContext.DrawGeometry(Brushes.Silver, new Pen(Brushes.Silver, 0.0), GetDefaultGlyph());
                }
            }
        }

        /// <summary>
        /// Create a sort glyph adorner and assign it to the header
        /// </summary>
        private static void AddSortGlyph(this GridViewColumnHeader columnHeader, ListSortDirection direction, ImageSource sortGlyph)
        {
            // GetAdornerLayer returns null when the header has no adorner layer above it, so this
            // needs the header to be in a loaded visual tree.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(columnHeader);
            adornerLayer.Add(new SortGlyphAdorner(columnHeader, direction, sortGlyph));
        }

        /// <summary>
        /// Removes the sort glyph from the header
        /// </summary>
        private static void RemoveSortGlyph(this UIElement columnHeader)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(columnHeader);
            // GetAdorners returns null when the element has no adorners.
            Adorner[] adorners = adornerLayer.GetAdorners(columnHeader);

            if (adorners == null) return;

            // Only sort glyph adorners are removed; other adorners on the header stay.
            adorners.OfType<SortGlyphAdorner>().ForEach(adornerLayer.Remove);
        }

        /// <summary>
        /// Get/set whether the GridViewColumn can be reordered or not
        /// </summary>
        public static readonly DependencyProperty SaveColumnOrderProperty =
            DependencyProperty.RegisterAttached(
                "SaveColumnOrder",
                typeof(bool),
                typeof(GridViewExtensions),
                new UIPropertyMetadata(false,
                    (o, e) =>
                    {
                        ListView listView = o as ListView;
                        if (listView == null) return;

                        bool isOldValue = (bool)e.OldValue;
                        bool isNewValue = (bool)e.NewValue;

                        if (isOldValue && !isNewValue)
                        {
                            GridView gridView = listView.View as GridView;
                            if (gridView == null) return;

                            gridView.Columns.CollectionChanged -= ColumnsOnCollectionChanged;
                        }

                        if (!isOldValue && isNewValue)
                        {
                            // Column setup runs on the first Loaded after enabling, and the
                            // handler removes itself, so a reload adds nothing. If the View is not a
                            // GridView by then, or the setting is off again, nothing is set up.
                            RoutedEventHandler setup = null;
                            listView.Loaded += setup = (sender, args) =>
                            {
                                listView.Loaded -= setup;
                                GridView gridView = listView.View as GridView;
                                if (gridView == null || !listView.GetSaveColumnOrder()) return;

                                // Lets map MaxWidth/MinWidth from LayoutUpdated event and
                                // fix problems when set Width + Min/MaxWidth
                                EventHandler clamp = null;
                                listView.LayoutUpdated += clamp = (sender1, eventArgs) =>
                                    {
                                        // Released on the first layout pass after the setting
                                        // is turned off.
                                        if (!listView.GetSaveColumnOrder())
                                        {
                                            listView.LayoutUpdated -= clamp;
                                            return;
                                        }

                                        // Clamping runs on every layout pass. A bound of -1, the
                                        // default, means no limit. Max is applied before min, so
                                        // if min exceeds max the min wins: width 100 with min 50
                                        // and max 40 becomes 40, then 50. An Auto column has a NaN
                                        // width, which fails both comparisons, so it is never
                                        // clamped.
                                        foreach (GridViewColumn column in gridView.Columns)
                                        {
                                            double min = column.GetMinWidth();
                                            double max = column.GetMaxWidth();

                                            if (max >= 0 && column.Width > max)
                                                column.Width = max;

                                            if (min >= 0 && column.Width < min)
                                                column.Width = min;
                                        }
                                    };

                                // ToArray takes a snapshot, because removing from the live
                                // collection while enumerating it would throw.
                                foreach (GridViewColumn column in gridView.Columns.ToArray())
                                {
                                    // The owner is what lets the IsVisible callback find the
                                    // GridView later; until it is set, changing IsVisible does
                                    // nothing. Columns that are hidden at load are removed here.
                                    column.SetOwner(listView);
                                    if (!column.GetIsVisible()) gridView.Columns.Remove(column);
                                }

                                // The columns are put in the order of their Index, which may be
                                // bound to a saved order, and then numbered from 0. OrderBy is
                                // stable, so columns with the same Index, such as the default -1,
                                // keep their order.
                                var cols = gridView.Columns.OrderBy(c => c.GetIndex()).ToList();
                                for (int i = 0; i < cols.Count; i++)
                                {
                                    cols[i].SetIndex(i);
                                }

                                gridView.Columns.Clear();
                                gridView.Columns.AddRange(cols);

                                // Subscribed last, so from here on every add, remove or move,
                                // including a header dragged to a new place, renumbers the
                                // columns. Removed first, so it is never subscribed twice.
                                gridView.Columns.CollectionChanged -= ColumnsOnCollectionChanged;
                                gridView.Columns.CollectionChanged += ColumnsOnCollectionChanged;
                            };
                        }
                    }));

        /// <summary>
        /// Get whether the GridViewColumn can be reordered or not
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static bool GetSaveColumnOrder(this ListView obj)
        {
            return (bool)obj.GetValue(SaveColumnOrderProperty);
        }

        /// <summary>
        /// Set the reorder of GridViewColumn can be reordered or not
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetSaveColumnOrder(this ListView obj, bool value)
        {
            obj.SetValue(SaveColumnOrderProperty, value);
        }

        /// <summary>
        /// Renumbers the columns to their current positions. A removed column is no longer in the
        /// collection, so it keeps the index it had, which IsVisible uses to put it back.
        /// </summary>
        private static void ColumnsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            GridViewColumnCollection columns = (GridViewColumnCollection)sender;

            for (int i = 0; i < columns.Count; i++)
            {
                // Index binds two-way by default, so a bound source follows each new position.
                SetIndex(columns[i], i);
            }
        }

        /// <summary>
        /// Get/set the index of a ListView Column
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.RegisterAttached(
                "Index",
                typeof(int),
                typeof(GridViewExtensions),
                 new FrameworkPropertyMetadata(-1,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Get the index of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static int GetIndex(this GridViewColumn obj)
        {
            return (int)obj.GetValue(IndexProperty);
        }

        /// <summary>
        /// Set the index of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetIndex(this GridViewColumn obj, int value)
        {
            obj.SetValue(IndexProperty, value);
        }

        /// <summary>
        /// Get/set MinWidth of the column
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.RegisterAttached(
                "MinWidth",
                typeof(double),
                typeof(GridViewExtensions),
                new PropertyMetadata(-1.0));

        /// <summary>
        /// Get the min width of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static double GetMinWidth(this GridViewColumn obj)
        {
            return (double)obj.GetValue(MinWidthProperty);
        }

        /// <summary>
        /// Set the min width of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetMinWidth(this GridViewColumn obj, double value)
        {
            obj.SetValue(MinWidthProperty, value);
        }

        /// <summary>
        /// Get/set MaxWidth of the column
        /// </summary>
        public static readonly DependencyProperty MaxWidthProperty =
            DependencyProperty.RegisterAttached(
                "MaxWidth",
                typeof(double),
                typeof(GridViewExtensions),
                new PropertyMetadata(-1.0));

        /// <summary>
        /// Get the max width of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static double GetMaxWidth(this GridViewColumn obj)
        {
            return (double)obj.GetValue(MaxWidthProperty);
        }

        /// <summary>
        /// Set the max width of a ListView Column
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        /// </summary>
        public static void SetMaxWidth(this GridViewColumn obj, double value)
        {
            obj.SetValue(MaxWidthProperty, value);
        }
    }
}
