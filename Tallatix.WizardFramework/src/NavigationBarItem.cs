using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Security.Permissions;

using Tallatix.WizardFramework.Properties;

namespace Tallatix.WizardFramework
{
    #region Class NavigationBarItem

    /// <summary>
    /// Encapsulates one item of the navigation bar.
    /// </summary>
    public class NavigationBarItem : INavigationBarItem, IDisposable
    {
        private bool _disposed;
        private NavigationBar _parentControl;

        private string _text;
        private Image _defaultItemImageCache;

        /// <summary>
        /// In this case image is used defined by ImageItem as bitmap for Backgrand.
        /// </summary>
        private Image _imageItem;

        /// <summary>
        /// If true, text and border of the NavBarItem changes to red. If false, nothing changes.
        /// </summary>
        private bool _Note;
        /// <summary>
        /// If true, text and border of the NavBarItem changes to fat red. If false, nothing changes.
        /// </summary>
        private bool _Invalid;
        /// <summary>
        /// If true, image will be newly created; if false, old image is used.
        /// </summary>
        private bool _changeImage;

        /// <summary>
        /// This image will be used if an item is disabled.
        /// </summary>
        private Image _disabledImage;
        private Image _activeImage;
        private Image _inactiveImage;
        private Image _visitedImage;

        #region Properties (8)

        /// <summary>
        /// If true, text and border of the NavBarItem changes to red. If false, nothing changes.
        /// </summary>
        public bool Note
        {
            get { return _Note; }
            set
            {
                // Only a real change triggers a repaint, so setting the same value again costs
                // nothing.
                if (_Note != value)
                {
                    _Note = value;

                    // Passing true flags the item image for rebuilding, because the red note look
                    // is chosen through the image suffix.
                    OnStateChanged(true);
                }
            }
        }

        /// <summary>
        /// If true, text and border of the NavBarItem changes to fat red. If false, nothing changes.
        /// </summary>
        public bool Invalid
        {
            get { return _Invalid; }
            set
            {
                if (_Invalid != value)
                {
                    _Invalid = value;

                    OnStateChanged(true);
                }
            }
        }

        /// <summary>
        /// Bit flag for all current item states. See <see cref="StatesOfItems"/> for detailed description.
        /// By default item is <see cref="StatesOfItems.VisibleItem"/> and <see cref="StatesOfItems.EnabledItem"/>.
        /// </summary>
        private StatesOfItems _state = StatesOfItems.VisibleItem;

        #endregion Properties

        #region NavigationBarItem (2 Constructors)

        /// <summary>
        /// New item will be placed at the end of the items list.
        /// Is visible and active; uses inner image id for background
        /// </summary>
        /// <param name="itemText">Item visible text. Fully visible items (and while mouse hovers) , only part of the text, otherwise</param>
        /// <param name="imageItem">		Image to display. if null, default image will be used and created automatically</param>
        public NavigationBarItem(string itemText, Image imageItem)
        {
            // Text and image are stored as given; a null image is allowed.
            Text = itemText;
            ImageItem = imageItem;

            // The default state holds only the visible bit, so this sets the enabled bit. No
            // parent exists yet, so OnStateChanged returns early and does not set ChangeImage.
            Enabled = true;
            // Set directly because the Enabled setter above could not flag the image while the
            // item had no parent.
            ChangeImage = true;
        }

        /// <summary>
        /// New item will be placed automatically at the end of the items list.
        /// Is visible and active; uses inner image id for background
        /// </summary>
        /// <param name="itemText">Item visible text. Fully visible items (and while mouse hovers) , only part of the text, otherwise</param>
        public NavigationBarItem(string itemText)
            : this(itemText, null)
        { }

        #endregion NavigationBarItem Constructors

        #region SupportMethods (3)

        internal NavigationBar ParentControl
        {
            get { return _parentControl; }
            set { _parentControl = value; }
        }

        /// <summary>
        /// Visibility property. The item will be shown only if Item.Visible and the navigation bar's Visible are both true.
        /// </summary>
        public bool Visible
        {
            get { return (_state & StatesOfItems.VisibleItem) != 0; }
            set
            {
                // Sets or clears only the visible bit; the compound assignment and the outer
                // assignment store the same value. Unlike the other state setters, this runs even
                // when the value is unchanged, and it asks the parent to recalculate layout
                // instead of only repainting.
                _state = value ?
                    _state |= StatesOfItems.VisibleItem :
                    _state &= ~StatesOfItems.VisibleItem;

                if (_parentControl != null)
                    _parentControl.RecalcNavigationBarRequired();
            }
        }

        /// <summary>
        /// All initial images of items are of DefaultItemImageCache stored. The full item images with texts will be created
        /// from this cache. To preserve memory usage, initialize this cache parameter one time and pass it to all items.
        /// </summary>
        internal Image DefaultItemImageCache
        {
            // Dispose releases this image, so it must not be used after the item that holds it is
            // disposed.
            get { return _defaultItemImageCache; }
            set { _defaultItemImageCache = value; }
        }

        internal bool ChangeImage
        {
            get { return _changeImage; }
            set { _changeImage = value; }
        }

        /// <summary>
        /// This image will be used if an item is disabled.
        /// </summary>
        public Image DisabledImage
        {
            get { return _disabledImage; }
            set { _disabledImage = value; }
        }

        public Image ActiveImage
        {
            get { return _activeImage; }
            set { _activeImage = value; }
        }

        public Image InactiveImage
        {
            get { return _inactiveImage; }
            set { _inactiveImage = value; }
        }

        public Image VisitedImage
        {
            get { return _visitedImage; }
            set { _visitedImage = value; }
        }

        #endregion SupportMethods

        /// <summary>
        /// Get current state of navigation bar item as suffix for the logo name
        /// </summary>
        private string GetStateSuffix()
        {
            // Priority is invalid, then note, then the enabled states. A disabled item ignores
            // Active and Visited. An enabled item that is both active and visited gets the active
            // suffix. Highlighting never changes the suffix.
            if (Invalid)
                return "_inv";
            if (Note)
                return "_n";
            string suffix = String.Empty;
            if (Enabled)
                if (Active)
                    suffix = Resources.activeImageSuffix;
                else if (Visited)
                    suffix = Resources.visitedImageSuffix;
                else
                    suffix = "_av";
            else
                suffix = "_d";
            return suffix;
        }

        /// <summary>
        /// Get image by key
        /// </summary>
        internal Image GetImageForCurrentState(int indexOfItem)
        {
            // Keys are one-based and padded to two digits, so index 0 while disabled gives
            // "btu_01_d". From index 99 upward the number has three digits. The invariant culture
            // keeps the digits independent of the user's locale.
            string keyName = "btu_";
            keyName += String.Format(CultureInfo.InvariantCulture, "{0:D2}", indexOfItem + 1);
            keyName += GetStateSuffix();
            Image currImage = null;

            try
            {
                // A null culture uses the current UI culture. A missing key yields null, and the
                // caught load failures also leave null, so callers must handle a null image.
                Object obj = Resources.ResourceManager.GetObject(keyName, null);
                currImage = (Bitmap)obj;
            }
            catch (FileLoadException) { }
            catch (ArgumentNullException) { }
            catch (FileNotFoundException) { }
            catch (ArgumentException) { }
            catch (BadImageFormatException) { }
            return currImage;
        }

        #region Dispose and Destructor

        /// <summary>
        /// Dispose routine for controll and inner stuff.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize so the item is detached and its images
            // released first.
            Dispose(true);
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (ArgumentNullException) { }
        }

        /// <summary>
        /// The inner worker for destructor and dispose calls.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Removing the item from the parent's list comes first so the bar no longer draws
                // an item whose images are about to be disposed.
                if (disposing)
                {
                    //remove from parent control
                    if (ParentControl != null)
                        ParentControl.Items.Remove(this);
                    //remove inner images
                    if (DefaultItemImageCache != null)
                        DefaultItemImageCache.Dispose();
                    // ImageItem is disposed here as well, so an image passed to the constructor
                    // belongs to the item from then on.
                    if (ImageItem != null)
                        ImageItem.Dispose();
                }
            }
            // Set in every case, so a second call does nothing.
            _disposed = true;
        }

        #endregion Dispose and Destructor

        #region inner stuff: events, state changes

        /// <summary>
        /// Inner supported routine. All properties handle this method, if any of state flags changed.
        /// </summary>
        /// <param name="imageChanges">true if this change the visible image of the item, false otherwise.</param>
        private void OnStateChanged(bool imageChanges)
        {
            // Without a parent nothing is flagged, and ChangeImage keeps its current value.
            if (ParentControl == null)
                return;
            // ChangeImage is only ever set to true here, never cleared; clearing is left to the
            // code that rebuilds the image.
            if (imageChanges)
                ChangeImage = imageChanges;
            ParentControl.Invalidate();
        }

        #endregion inner stuff: events, state changes

        #region states of temporary or permanent items

        /// <summary>
        /// Bit flag for all current item states. See <see cref="StatesOfItems"/> for detailed description.
        /// </summary>
        public StatesOfItems State
        {
            get { return _state; }
        }

        /// <summary>
        /// Highlighted means, that the mouse currently hovering the item.
        /// </summary>
        public bool Highlighted
        {
            get { return (_state & StatesOfItems.Highlighted) != 0; }
            internal set
            {
                // The early return avoids a repaint for every mouse move over the same item.
                if (value == Highlighted)
                    return;

                _state = value ?
                    _state |= StatesOfItems.Highlighted :
                    _state &= ~StatesOfItems.Highlighted;

                // False means repaint only, because the highlight does not select a different
                // image.
                OnStateChanged(false);
            }
        }

        /// <summary>
        /// Active means, that the item is the current one.
        /// </summary>
        public bool Active
        {
            get { return (_state & StatesOfItems.ActiveItem) != 0; }
            // The setter is internal so that only the navigation bar decides which item is
            // current.
            internal set
            {
                if (value == Active)
                    return;

                _state = value ?
                    _state |= StatesOfItems.ActiveItem :
                    _state &= ~StatesOfItems.ActiveItem;

                OnStateChanged(true);
            }
        }
        public bool Enabled
        {
            get { return (_state & StatesOfItems.EnabledItem) != 0; }
            set
            {
                if (value == Enabled)
                    return;

                _state = value ?
                    _state |= StatesOfItems.EnabledItem :
                    _state &= ~StatesOfItems.EnabledItem;

                OnStateChanged(true);
            }
        }
        public bool Visited
        {
            get { return (_state & StatesOfItems.VisitedItem) != 0; }
            set
            {
                if (value == Visited)
                    return;

                _state = value ?
                    _state |= StatesOfItems.VisitedItem :
                    _state &= ~StatesOfItems.VisitedItem;

                OnStateChanged(true);
            }
        }

        #endregion states of temporary or permanent items

        #region constant properties

        /// <summary>
        /// Used for item bitmap in Background
        /// </summary>
        public Image ImageItem
        {
            get { return _imageItem; }
            set { _imageItem = value; }
        }

        /// <summary>
        /// Text to show in the item.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        #endregion constant properties
    }

    #endregion Class NavigationBarItem

    #region Class NavigationBarSelectEventArgs, NavigationBarCancelEventArgs

    /// <summary>
    /// Arguments for an ordinary select event. There could the new selected index be asked.
    /// </summary>
    public class NavigationBarSelectEventArgs : EventArgs
    {
        private readonly int _newIndex;

        public NavigationBarSelectEventArgs(int newIndex)
        {
            _newIndex = newIndex;
        }

        /// <summary>
        /// Gets the index of the newly selected tab.
        /// </summary>
        public int NewIndex
        {
            get { return _newIndex; }
        }
    }

    /// <summary>
    /// Arguments for an event wich is before the selection appears. Could be canceled
    /// </summary>
    public class NavigationBarCancelEventArgs : NavigationBarSelectEventArgs
    {
        private bool _isCanChange;

        public NavigationBarCancelEventArgs(bool canChange, int newIndex)
            : base(newIndex)
        {
            _isCanChange = canChange;
        }

        public NavigationBarCancelEventArgs(int newIndex)
            : this(true, newIndex)
        {
        }

        /// <summary>
        /// Gets / sets if a transition from one tab to another is possible or not.
        /// </summary>
        public bool IsCanChange
        {
            get { return _isCanChange; }
            set { _isCanChange = value; }
        }

        /// <summary>
        /// Gets/sets if a tab transition should be canceled or not.
        /// </summary>
        public bool Cancel
        {
            get { return !_isCanChange; }
            set { _isCanChange = !value; }
        }
    }

    #endregion Class NavigationBarSelectEventArgs, NavigationBarCancelEventArgs

    #region Class DrawingStateSettings, DrawSettingsProvider, ToolsMethodsInternal

    /// <summary>
    /// Inner class for internal use. Colors settings for specified item.
    /// </summary>
    internal class DrawingStateSettings : IDisposable
    {
        private bool _disposed;

        private SolidBrush _backBrush;
        private Color _backBrushColor;

        private SolidBrush _textBrush;
        private Color _textBrushColor;

        private Pen _borderPen;
        private Color _borderPenColor;

        internal DrawingStateSettings(Color backBrushColor,
            Color textBrushColor, Color borderPenColor)
        {
            BackBrushColor = backBrushColor;
            TextBrushColor = textBrushColor;
            BorderPenColor = borderPenColor;
        }

        /// <summary>
        /// The setters reuse an existing brush and change its colour in place, so a brush obtained
        /// earlier from BackBrush shows the new colour.
        /// </summary>
        internal Color BackBrushColor
        {
            set
            {
                _backBrushColor = value;
                if (_backBrush == null)
                    _backBrush = new SolidBrush(_backBrushColor);
                else
                    _backBrush.Color = _backBrushColor;
            }
        }
        internal SolidBrush BackBrush
        {
            get { return _backBrush; }
        }

        internal Color TextBrushColor
        {
            set
            {
                _textBrushColor = value;
                if (_textBrush == null)
                    _textBrush = new SolidBrush(_textBrushColor);
                else
                    _textBrush.Color = _textBrushColor;
            }
        }
        internal SolidBrush TextBrush
        {
            get { return _textBrush; }
        }

        /// <summary>
        /// Only the border colour can be read back; the back and text colours are write-only.
        /// </summary>
        internal Color BorderPenColor
        {
            get { return _borderPenColor; }
            set
            {
                _borderPenColor = value;
                if (_borderPen == null)
                    _borderPen = new Pen(_borderPenColor);
                else
                    _borderPen.Color = _borderPenColor;
            }
        }
        internal Pen BorderPen
        {
            get { return _borderPen; }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the brushes and the pen of the state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_backBrush != null)
                        _backBrush.Dispose();
                    if (_textBrush != null)
                        _textBrush.Dispose();
                    if (_borderPen != null)
                        _borderPen.Dispose();
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members
    }

    internal class DrawSettingsProvider
    {
        private bool _disposed;

        private static readonly Color DefaultBackColorActive = Color.FromArgb(255, 241, 240, 232);
        /// <summary>
        /// Enabled and disabled items use the same background and border colour, so their border
        /// does not stand out against the background.
        /// </summary>
        private static readonly Color DefaultBackColorEnabled = SystemColors.Control;
        private static readonly Color DefaultBackColorDisabled = SystemColors.Control;
        /// <summary>
        /// Active and active-highlighted share background and text colour; hovering an active item
        /// changes only the border, which becomes black.
        /// </summary>
        private static readonly Color DefaultBackColorActiveHighlighted = Color.FromArgb(255, 241, 240, 232);
        private static readonly Color DefaultBackColorEnabledHighlighted = Color.FromArgb(255, 252, 251, 249);


        private static readonly Color DefaultBorderColorActive = Color.FromArgb(255, 164, 174, 176);
        private static readonly Color DefaultBorderColorEnabled = SystemColors.Control;
        private static readonly Color DefaultBorderColorDisabled = SystemColors.Control;
        private static readonly Color DefaultBorderColorActiveHighlighted = Color.FromArgb(255, 0, 0, 0);
        private static readonly Color DefaultBorderColorEnabledHighlighted = Color.FromArgb(255, 164, 174, 176);

        private static readonly Color DefaultTextColorActive = Color.FromArgb(255, 0, 0, 0);
        private static readonly Color DefaultTextColorEnabled = Color.FromArgb(255, 128, 128, 128);
        private static readonly Color DefaultTextColorDisabled = Color.FromArgb(255, 144, 144, 144);
        private static readonly Color DefaultTextColorActiveHighlighted = Color.FromArgb(255, 0, 0, 0);
        private static readonly Color DefaultTextColorEnabledHighlighted = Color.FromArgb(255, 112, 112, 112);

        /// <summary>
        /// Holds one entry per drawing state. The indexer throws KeyNotFoundException for any state
        /// that is not in it.
        /// </summary>
        private Dictionary<DrawingState, DrawingStateSettings> _hashSettings =
            new Dictionary<DrawingState, DrawingStateSettings>();

        internal DrawSettingsProvider()
        {
            // If an exception is caught partway, only the states added before it exist, and later
            // lookups of the others throw.
            try
            {
                _hashSettings.Add(DrawingState.Active,
                    new DrawingStateSettings(
                        DefaultBackColorActive,
                        DefaultTextColorActive,
                        DefaultBorderColorActive));
                _hashSettings.Add(DrawingState.ActiveHighlighted,
                    new DrawingStateSettings(
                        DefaultBackColorActiveHighlighted,
                        DefaultTextColorActiveHighlighted,
                        DefaultBorderColorActiveHighlighted));
                _hashSettings.Add(DrawingState.Enabled,
                    new DrawingStateSettings(
                        DefaultBackColorEnabled,
                        DefaultTextColorEnabled,
                        DefaultBorderColorEnabled));
                _hashSettings.Add(DrawingState.EnabledHighlighted,
                    new DrawingStateSettings(
                        DefaultBackColorEnabledHighlighted,
                        DefaultTextColorEnabledHighlighted,
                        DefaultBorderColorEnabledHighlighted));
                _hashSettings.Add(DrawingState.Disabled,
                    new DrawingStateSettings(
                        DefaultBackColorDisabled,
                        DefaultTextColorDisabled,
                        DefaultBorderColorDisabled));
            }
            catch (OutOfMemoryException) { }
            catch (ArgumentNullException) { }
            catch (ArgumentException) { }
            catch (NotSupportedException) { }
        }

        internal DrawingStateSettings this[DrawingState state]
        {
            get { return _hashSettings[state]; }
        }

        internal void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Every settings object is disposed before the map is cleared, so after
                    // Dispose the indexer throws for every state.
                    for (System.Collections.IDictionaryEnumerator enumerator = _hashSettings.GetEnumerator(); enumerator.MoveNext(); )
                    {
                        DrawingStateSettings settings = (DrawingStateSettings)enumerator.Value;
                        if (settings != null)
                            settings.Dispose();
                    }
                    _hashSettings.Clear();
                }
            }
            _disposed = true;
        }

    }

    internal sealed class ToolsMethodsInternal
    {
        /// <summary>
        /// The private constructor prevents instances; the class only holds static helpers.
        /// </summary>
        private ToolsMethodsInternal() { }

        /// <summary>
        /// Create GraphicsPath by rect with possible rounding of the edges.
        /// Input format is an array of 4 parameters: Left-top, right-top, left-bottom and right-bottom.
        /// </summary>
        internal static void MakeRoundRectWithRadius(GraphicsPath path, Point topLeft, Point bottomRight, int[] roundingDiameters)
        {
            // Expects a non-null path and at least four diameters. Each value is halved to a
            // radius, with odd values rounded down: 9 gives radius 4 and an 8 by 8 arc box.
            path.StartFigure();

            //left-top, right-top, left-bottom and right-bottom
            int diameterLeftTop = roundingDiameters[0] / 2;
            int diameterRightTop = roundingDiameters[1] / 2;
            int diameterLeftBottom = roundingDiameters[2] / 2;
            int diameterRightBottom = roundingDiameters[3] / 2;

            int heightRectLeftTop = topLeft.Y;
            int widthRectLeftTop = topLeft.X;
            int widthRectRightBottom = bottomRight.X;
            int heightRectRightBottom = bottomRight.Y;

            // A diameter of 0 or 1 gives radius 0, so no arc is drawn and the two edge lines meet
            // at the sharp corner.
            if (diameterLeftTop > 0)
                path.AddArc(widthRectLeftTop, heightRectLeftTop, diameterLeftTop * 2, diameterLeftTop * 2, 180, 90);
            // Segments run clockwise from the top-left arc, and each line starts where the
            // previous arc ends. Example: left 0, right 100 and diameter 10 give a top edge from x
            // 5 to x 95.
            path.AddLine(widthRectLeftTop + diameterLeftTop, heightRectLeftTop, widthRectRightBottom - diameterRightTop, heightRectLeftTop);
            if (diameterRightTop > 0)
                path.AddArc(widthRectRightBottom - diameterRightTop * 2, heightRectLeftTop, diameterRightTop * 2, diameterRightTop * 2, 270, 90);

            path.AddLine(widthRectRightBottom, heightRectLeftTop + diameterRightTop, widthRectRightBottom, heightRectRightBottom - diameterRightBottom);
            if (diameterRightBottom > 0)
                path.AddArc(widthRectRightBottom - diameterRightBottom * 2, heightRectRightBottom - diameterRightBottom * 2, diameterRightBottom * 2, diameterRightBottom * 2, 0, 90);

            path.AddLine(widthRectRightBottom - diameterRightBottom, heightRectRightBottom, widthRectLeftTop + diameterLeftBottom, heightRectRightBottom);
            if (diameterLeftBottom > 0)
                path.AddArc(widthRectLeftTop, heightRectRightBottom - diameterLeftBottom * 2, diameterLeftBottom * 2, diameterLeftBottom * 2, 90, 90);

            // This ends at the start of the top-left arc; the caller's CloseFigure joins the last
            // point to the first.
            path.AddLine(widthRectLeftTop, heightRectRightBottom - diameterLeftBottom, widthRectLeftTop, heightRectLeftTop + diameterLeftTop);
        }

        /// <summary>
        /// Uses the same diameter for all four corners.
        /// </summary>
        internal static GraphicsPath RoundGraphicsPathByRect(Rectangle rect, int roundingDiameter)
        {
            return RoundGraphicsPathByRect4(rect, new[] { roundingDiameter, roundingDiameter, roundingDiameter, roundingDiameter });
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static GraphicsPath RoundGraphicsPathByRect4(Rectangle rect, int[] roundingDiameters)
        {
            // The caller always gets a non-null path and must dispose it.
            GraphicsPath path = new GraphicsPath();

            // IsEmpty is true only when location and size are all zero; a zero-size rectangle
            // elsewhere is still traced.
            if (rect.IsEmpty)
                return path;

            // A failure here, such as fewer than four diameters, leaves the segments added so far;
            // they are still closed and returned.
            try
            {
                Point topLeft = rect.Location;
                Point bottomRight = new Point(rect.Right, rect.Bottom);
                MakeRoundRectWithRadius(path, topLeft, bottomRight, roundingDiameters);
            }
            catch (Exception) { }

            path.CloseFigure();
            return path;
        }
    }

    #endregion Class DrawingStateSettings, DrawSettingsProvider, ToolsMethodsInternal
}
