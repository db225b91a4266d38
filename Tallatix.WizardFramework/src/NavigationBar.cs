using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// Displays a wizard like navigation bar.
	/// </summary>
	/// <remarks>The protected members are interesting if one would like to make him's own controls based on this control.</remarks>
	public class NavigationBar : UserControl, INavigationBar
	{
		/// <summary>
		/// Specifies one of the four possible corners which can be "rounded" in a rectangular on with this class.
		/// </summary>
		#region enum RoundingIndex
		private enum RoundingIndex
		{
			/// <summary>
			/// Rounding index for the top left corner.
			/// </summary>
			TopLeft = 0,
			
			/// <summary>
			/// Rounding index for the top right corner.
			/// </summary>
			TopRight = 1,
			
			/// <summary>
			/// Rounding index for the bottom left corner.
			/// </summary>
			BottomLeft = 2,
			
			/// <summary>
			/// Rounding index for the bottom right corner.
			/// </summary>
			BottomRight = 3,
		}
		#endregion

		//items parameters defaults
		private const int defaultItemRoundingDiameter = 6; //for items
		private const int DEFAULT_IMAGE_WIDTH = 45;
		private const int DEFAULT_IMAGE_HEIGHT = 36;
		
		private const int SPACE_BETWEEN_ITEMS = 1;
		private const int SPACE_X_NOIMAGE = 4;
		
		//those for keyboard processing
		private const int WM_GETDLGCODE = 0x0087;
		private const int DLGC_WANTARROWS = 0x0001;
		
		//control variables
		private GraphicsPath _controlGraphPath = null; // holds Control graphics path for dying calculation
		private int _itemHeight; // calculated item height fot internal use saved
		/// <summary>
		/// -1 means no item for this and the three indexes below. Inserts and removes shift them to
		/// keep them in step with the collection.
		/// </summary>
		private int _indexActiveItem = -1;
		private int _indexHighlightedItem = -1;
		/// <summary>
		/// The item under the last mouse press, or -1 when it landed outside every item or was
		/// reset by a change to the list.
		/// </summary>
		private int _indexMouseDownUpItem = -1;
		private int _lastMouseOverItem = -1;
		private NavigationBarItemCollection _itemsList;
		private DrawSettingsProvider _drawSettings;
		private bool _isChangeItemsIcons = true;
		private SolidBrush _backBrushInside = null;
		private Color _backColorInside = SystemColors.Control;
		private Padding _ControlPadding = new Padding(4); //How bar is away from its parent
		private int _imageTextSpacing = 0;
		private bool _displayImages = true;
		private int _controlRoundDiameter = 0; //radius of control rounding internal rectangle
		private Size _itemImageSize = Size.Empty; //size of picture which displays in items
		private Size _itemMargin = new Size(SPACE_X_NOIMAGE, SPACE_BETWEEN_ITEMS + 4); //From item rectangle to item image
		/// <summary>
		/// Indexed by RoundingIndex: top left, top right, bottom left, bottom right.
		/// </summary>
		private int[] _itemRoundingDiameters = new int[] { defaultItemRoundingDiameter,defaultItemRoundingDiameter,
            defaultItemRoundingDiameter,defaultItemRoundingDiameter};
		private ColorMatrix _disabledColorMatrix = null;
		private StringFormat _TextFormat = null;
		private IContainer components = null;
		
		/// <summary>
		/// Constructs a navigation bar.
		/// </summary>
		public NavigationBar()
		{
			_drawSettings = new DrawSettingsProvider();
			InitializeComponent();
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_itemsList = new NavigationBarItemCollection(this);
			
			// Before a handle exists, this only stores the size; OnLoad does the recalculation.
			SetImagesSize(DEFAULT_IMAGE_WIDTH, DEFAULT_IMAGE_HEIGHT);
			// The setter creates the inside brush that OnPaint needs, so it has to run in the
			// constructor even though the field already holds the same colour.
			this.BackColorInside = SystemColors.Control;
			_disabledColorMatrix = CreateColorMatrix();
			_TextFormat = new StringFormat(StringFormatFlags.NoClip);
			_TextFormat.LineAlignment = StringAlignment.Center;
			_TextFormat.Alignment = StringAlignment.Near;
		}

#region Internally Used Image sizes

		/// <summary>
		/// Bool flag for informing whether show or not icons.
		/// </summary>
		/// <remarks>This flag is useful for invisible navigation bar items. With this, you can specify dynamically for groups which items 
		/// are to hide while viewing. Please note, that while an item is visible, the icons will not be regenerated. For toggle images, this
		/// flag is to true by force for forcing recreation of images.</remarks>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
        public bool DisplayImages {
			get { return _displayImages; }
			set { _displayImages = value; }
		}// public bool DisplayImages
		
		internal int ImageWidth {
			get {
				// With images hidden, only SPACE_X_NOIMAGE (4) pixels are reserved in place of the
				// image width. The text rectangle shifts by the same amount.
				int imageWidth = SPACE_X_NOIMAGE;
				if (_displayImages)
					imageWidth = _itemImageSize.Width;
				return imageWidth;
			}
		}// internal int ImageWidth
		
		/// <summary>
		/// Defines the padding of the control's inner rectangle in pixels.
		/// </summary>
		[Category("Layout")]
		[Description("The space between the inner rectangle for the items and the border")]
		public Padding ControlPadding {
			get { return _ControlPadding; }
			set { _ControlPadding = value; }
		}//ControlPadding

		/// <summary>
		/// Gets or sets the size of the images displayed in the items.
		/// </summary>
		/// <remarks>Could be modified in the designer. Negative values are ignored.</remarks>
		[Category("Appearance")]
		[DefaultValue(typeof(Size), "45, 36")]
		public Size ItemImageSize {
			get { return _itemImageSize; }
			// Negative sizes are dropped silently, and the old size stays in force.
			set {
				//exclude bad values
				if (value.Width < 0 || value.Height < 0)
					return;
					
				_itemImageSize = value;
				if(IsHandleCreated) {
					RecalculateItemView();
					Invalidate();
				}
			}
		}//public Size ItemImageSize
#endregion

        /// <summary>
        /// Creates the transformation matrix for "grayify" images for other states as enabled.
        /// </summary>
        /// <returns></returns> 
        private static ColorMatrix CreateColorMatrix() {
            // The grayscale matrix for disabled images. grayStrength sets the strength: grayStrength = 1 gives value =
            // 1/3 and valueLeft = 1 - 2/3 = 1/3, so each of R, G and B becomes the average of the
            // three. grayStrength = 0 gives valueLeft = 1 and value = 0, the identity. Each colour row sums
            // to valueLeft + 2 * value = 1, so overall brightness is kept.
            float value = 1.0f / 3.0F;
            float grayStrength = 1.0f;
            value = value * grayStrength;
            float valueLeft = 1 - 2.0f / 3.0f * grayStrength;
            float valueCenter = grayStrength;

            ColorMatrix colorMatrix = new ColorMatrix(
                new float[][]
                    {
                        new float[] {valueLeft,		   value,		value, 0.0f, 0.0f},
                        new float[] {      value, valueLeft,		   value, 0.0f, 0.0f},  
                        new float[] {      value,		 value,   	valueLeft, 0.0f, 0.0f},
                        new float[] {       0.0f,		  0.0f,			 0.0f, valueCenter, 0.0f},
                        new float[] {	    0.0f,		  0.0f,			 0.0f, 0.0f, 1.0f}
                    }
                );
            return colorMatrix;
        }// private static ColorMatrix CreateColorMatrix()
        
        /// <summary>
		/// Returns a collection with objects of the type NavigationBarItem.
		/// </summary>
		[Browsable(false)]
		public NavigationBarItemCollection Items{
			get { return _itemsList;}
		}//public NavigationBarItemCollection Items
		
		[Browsable(false)]
		internal DrawSettingsProvider DrawSettings{
			get { return _drawSettings; }
		}//internal DrawSettingsProvider DrawSettings
		
		#region Control Properties
		/// <summary>
		/// Gets or sets the back color for the inner items rectangle.
		/// </summary>
		/// <remarks>Could be modified in the designer. The default value is SystemColors.Control. For the colors of the single items use
		/// the ItemBackColor of the NavigationBarItem or the DrawSettigs property of this class.</remarks>
		[Category("Appearance"), DefaultValue(typeof(Color), "Control")]
		public Color BackColorInside {
			get { return _backColorInside; }
			set { 
				_backColorInside = value;
				// The brush is created once and then recoloured in place; Dispose releases it.
				if (_backBrushInside == null)
					_backBrushInside = new SolidBrush (_backColorInside);
				else
					_backBrushInside.Color = _backColorInside;
				if (IsHandleCreated)
					Invalidate();
			}
		}//BackColorInside
		
		/// <summary>
		/// Gets or sets the space between the top and the item image respectively the item text.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Size), "4,5")]
		public Size ItemMargin {
			get {return _itemMargin;}
			// A margin with any negative part is rejected as a whole.
			set { if (value.Width >= 0 && value.Height >= 0)
				{
					_itemMargin = value;
					if (IsHandleCreated)
					{
						RecalculateItemView();
						Invalidate();
					}
				}
			}
		}//ItemMargin
		
		/// <summary>
		/// Retrieves or sets the space between the item's image and the text
		/// </summary>
		[Category("Appearance"), DefaultValue(0)]
		public int ImageTextSpacing {
			get {return _imageTextSpacing;}
			set { if (value >= 0)
				{
					_imageTextSpacing = value;
					if (IsHandleCreated)
					{
						RecalculateItemView();
						Invalidate();
					}
				}
			}
		}//ImageTextSpacing
		
		/// <summary>
		/// Holds the rounding radius for the inner the items rectangle.
		/// </summary> 
		[Category("Appearance"), DefaultValue(0)]
		public int ControlRoundDiameter {
			get {return _controlRoundDiameter;}
			set { if (value >= 0)
				{
					_controlRoundDiameter = value;
					if (IsHandleCreated)
					{
						RecalculateControlView();			
						Invalidate();
					}
				}
			}
		}//ControlRoundDiameter

		/// <summary>
		/// Gets a value of how a specific corner radius (rounding index) of each <see cref="NavigationBarItem">NavigationItem</see> is set.
		/// </summary>
		/// <param name="roundingIndex">The index of the corner rounding.</param>
		/// <returns>An Integer with the cornere radius.</returns>
		private int GetItemRoundingDiameter(RoundingIndex roundingIndex) {
			return _itemRoundingDiameters[(int)roundingIndex];
		}//private int GetItemRoundingDiameter (RoundingIndex roundingIndex)

		/// <summary>
		/// Sets a corner radius (rounding index) of each <see cref="NavigationBarItem">NavigationItem</see>.
		/// </summary>
		/// <param name="roundingIndex">The index of the corner rounding.</param>
		/// <param name="diameter">The new corner radius.</param>
		private void SetItemRoundingDiameter(RoundingIndex roundingIndex, int diameter) {
			// Neither rebuilds the cached paths nor repaints. The new corner shows once the cache
			// is next discarded, for example by a resize or an item change.
			_itemRoundingDiameters[(int)roundingIndex] = diameter;
		}//private void SetItemRoundingDiameter (RoundingIndex roundingIndex, int diameter)

		/// <summary>
		/// Sets/gets the width of the rounding of the top-left corner of each navigation item.
		/// </summary>
		[Category("Appearance")]
		public int ItemRoundingDiameterTopLeft {
			get {return GetItemRoundingDiameter(RoundingIndex.TopLeft);}
			set {SetItemRoundingDiameter(RoundingIndex.TopLeft, value);}
		}//ItemRoundingDiameterTopLeft
		
		/// <summary>
		/// Sets/gets the width of the rounding of the top-right corner of each navigation item.
		/// </summary>
		[Category("Appearance")]
		public int ItemRoundingDiameterTopRight {
			get {return GetItemRoundingDiameter(RoundingIndex.TopRight);}
			set {SetItemRoundingDiameter(RoundingIndex.TopRight, value);}
		}//ItemRoundingDiameterTopRight
		
		/// <summary>
		/// Sets/gets the width of the rounding of the bottom-left corner of each navigation item.
		/// </summary>
		[Category("Appearance")]
		public int ItemRoundingDiameterBottomLeft {
			get {return GetItemRoundingDiameter(RoundingIndex.BottomLeft);}
			set {SetItemRoundingDiameter(RoundingIndex.BottomLeft, value);}
		}//ItemRoundingDiameterBottomLeft
		
		/// <summary>
		/// Sets/gets the width of the rounding of the bottom-right corner of each navigation item.
		/// </summary>
		[Category("Appearance")]
		public int ItemRoundingDiameterBottomRight {
			get {return GetItemRoundingDiameter(RoundingIndex.BottomRight);}
			set {SetItemRoundingDiameter(RoundingIndex.BottomRight, value);}
		}//ItemRoundingDiameterBottomRight
		
		/// <summary>
		/// Sets/gets the corner radius for all four rounding styles by force. This is for compatibility reason with former versions of the Framework.
		/// </summary>
		[Category("Appearance"), DefaultValue(defaultItemRoundingDiameter)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int ItemsRoundDiameter {
			// Reads only the top-left corner but writes all four, so after separate corner
			// settings the value read may differ from the other corners.
			get {return _itemRoundingDiameters[(int)RoundingIndex.TopLeft];}
			set {if (value >= 0)
				{
					for(int i=3; i >= 0; i--)
						_itemRoundingDiameters[i] = value;
				
					if (IsHandleCreated)
					{
						RecalculateItemView();
						Invalidate();
					}
				}
			}
		}//ItemsRoundDiameter
#endregion
		
		internal int GetPreviousEnabledAndVisibleIndex()
		{
			// After this call has been issued, we can assert that there are any
			// events... it is important to check this assertion before asking
			// for item states !
			int currentIndex = ActiveItemIndex;
			return GetPreviousIndexByState
				(StatesOfItems.EnabledItem | StatesOfItems.VisibleItem, currentIndex - 1);
		}//int GetPreviousEnabledAndVisibleIndex()
		
		private int GetPreviousIndexByState(StatesOfItems stateSet, int startFromIndexInclusive)
		{
			// A start index below zero is allowed and simply returns -1. Only a start at or beyond
			// the count throws.
			if (startFromIndexInclusive >= Items.Count)
				throw new ArgumentOutOfRangeException("startFromIndexInclusive",Properties.Resources.NavigationBar_GetPreviousIndexByState_Arguement);

			for(int runningIndex = startFromIndexInclusive; runningIndex >= 0; runningIndex--)
			{
				StatesOfItems currentState = Items[runningIndex].State;
				// Every flag in stateSet must be set on the item, not just any one of them.
				if ((currentState & stateSet) == stateSet)
				{
					// Yeah, found one... this is the answer !
					return runningIndex;
				}
			}
			// Found nothing
			return -1;
		}//int GetPreviousIndexByState(StatesOfItems stateSet, int startFromIndexInclusive)
		
		private int GetNextIndexByState(StatesOfItems stateSet, int startFromIndexInclusive)
		{
			// The public callers start at ActiveItemIndex + 1, which is never below zero because
			// the active index is at least -1.
			if (startFromIndexInclusive < 0)
				throw new ArgumentOutOfRangeException("startFromIndexInclusive",Properties.Resources.NavigationBar_GetNextIndexByStateArgument);

			int maxIndex = Items.Count;
			for(int runningIndex = startFromIndexInclusive; runningIndex < maxIndex; runningIndex++)
			{
				StatesOfItems currentState = Items[runningIndex].State;
				if ((currentState & stateSet) == stateSet)
				{
					// Yeah, found one... this is the answer !
					return runningIndex;
				}
			}
			// Found nothing
			return -1;
		}//int GetNextIndexByState(StatesOfItems stateSet, int startFromIndexInclusive)
		
		private int GetNextIndexByState(StatesOfItems stateSet)
		{
			// After this call has been issued, we can assert that there are any
			// events... it is important to check this assertion before asking
			// for item states !
			int currentIndex = ActiveItemIndex;
			// With no active item, the search starts at item 0 and returns the first match.
			return GetNextIndexByState(stateSet,currentIndex + 1);
		}//int GetNextIndexByState(StatesOfItems stateSet)
		
		public bool IsOnLastVisiblePage()
		{
			// True when no visible item follows the active one, and also when the list is empty. A
			// later item that is visible but disabled still counts, so the page is then not the
			// last.
			int nextPage = GetNextIndexByState(StatesOfItems.VisibleItem);
			return nextPage == -1;
		}//public bool IsOnLastVisiblePage()
		
		internal int GetNextEnabledAndVisibleIndex()
		{
			// After this call has been issued, we can assert that there are any
			// events... it is important to check this assertion before asking
			// for item states !
			return GetNextIndexByState
				(StatesOfItems.EnabledItem | StatesOfItems.VisibleItem);
		}//int GetNextEnabledAndVisibleIndex()
		
#region Events

        [SuppressMessage("Microsoft.Naming", "CA1713:EventsShouldNotHaveBeforeOrAfterPrefix")]
		public event EventHandler<NavigationBarCancelEventArgs> BeforeSelect;
		
		[SuppressMessage("Microsoft.Naming", "CA1713:EventsShouldNotHaveBeforeOrAfterPrefix")]
		public event EventHandler<NavigationBarSelectEventArgs> AfterSelect;
		
		[SuppressMessage("Microsoft.Naming", "CA1713:EventsShouldNotHaveBeforeOrAfterPrefix")]
		public event EventHandler<NavigationBarCancelEventArgs> BeforeHighlight;
#endregion
		/// <summary>
		/// A public setter method which sets the range of the icons.
		/// </summary>
		/// <param name="sizeX">The width of the icon in pixels.</param>
		/// <param name="sizeY">The height of the icon in pixel.</param>
		public void SetImagesSize(int sizeX, int sizeY)
		{
			ItemImageSize = new Size(sizeX, sizeY);
		}//public void SetImagesSize(int sizeX, int sizeY)
		
		/// <summary>
		/// Sets the pen color of the borders of the items.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "Control")]
		public Color ItemBorderPenColor {
			get { return _drawSettings[DrawingState.Enabled].BorderPenColor;}
			set { _drawSettings[DrawingState.Enabled].BorderPenColor = value;}
		}//ItemBorderPenColor

		#region Actual Item Handling
		protected void ActivateItem(NavigationBarItem navigationItem)
		{
			int itemPos = Items.IndexOf(navigationItem);
			if (itemPos < 0)
				return; // When no item was found
				
			if (itemPos < Items.Count)
				ActivateItem(itemPos);
		}//protected void ActivateItem(NavigationBarItem navigationItem)

		/// <summary>
		/// Marks the item at the given position as active and the previously active one as visited.
		/// </summary>
		/// <param name="itemPos">The index of the item to activate. Invalid indexes are ignored.</param>
		protected void ActivateItem(int itemPos)
		{
			if (!Items.IsValidIndex(itemPos))
				return;

			if (_indexActiveItem != itemPos)
			{
				// Order matters here. The old item loses Active, the new one gains it, and only
				// then is the old one marked Visited. The first activation, made with no previous
				// item, marks nothing as visited.
				if (_indexActiveItem != -1)
					Items[_indexActiveItem].Active = false;
				Items[itemPos].Active = true;
				int previousIndex = _indexActiveItem;
				_indexActiveItem = itemPos;
				if (previousIndex >= 0)
					Items[previousIndex].Visited = true;
			}
		}//protected void ActivateItem(int itemPos)

		/// <summary>
		/// Sets when property is set and returns when read the active item.
		/// </summary>
		/// <remarks>If value is out of range, <b> no exeption is thrown</b>. If there are have been no item active before, the property returns -1.</remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveItemIndex {
			get { return _indexActiveItem; }
			// Sets the active item directly. Neither BeforeSelect nor AfterSelect is raised, and
			// invalid indexes are ignored.
			set { ActivateItem(value); }
		}//int ActiveItemIndex
		
		/// <summary>
		/// Sets when property is set and returns when read the object of active item.
		/// </summary>
		/// <remarks>Because the item handling is logarithmic the set procedure iterates throw the item list to find the object. This could take a while. If the item
		/// could not found - possibly due to Copy&amp;Paste - no exception is thrown an will be ignored. <br/>
		/// If there are have been no item active before, the property returns null. The object, of cause, is can be changed.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public NavigationBarItem ActiveItem {
			get { if (_indexActiveItem >= 0 && _indexActiveItem < Items.Count)
					return Items[_indexActiveItem];
				else
					return null;
			}
			// Items that are not in the collection are ignored. This setter raises no events
			// either.
			set { ActivateItem(value); }
		}//int ActiveItem
		#endregion
		
		internal void OnInsertComplete(int index)
		{
			// Check, if the first item has determined the image size... this
            // information will be used when adding new item without the image
            // size already known.
			if (index == 0 && Items.Count > 0)
			{
				Image itemImage = Items[0].ImageItem;
				if (itemImage != null)
					SetImagesSize(itemImage.Width, itemImage.Height);
			}
			
			// Indexes at or after the insertion point move up by one. For example, with the active
			// item at 2, an insert at 1 makes it 3. An insert at -1 leaves both indexes unchanged.
			if (index <= _indexActiveItem && _indexActiveItem != -1)
				_indexActiveItem++;
            if (index <= _indexHighlightedItem && _indexHighlightedItem != -1)
				_indexHighlightedItem++;
			
			// A pending mouse press refers to an index that may have shifted, so it is dropped and
			// the next release cannot complete a click.
			_indexMouseDownUpItem = -1;
			RecalcNavigationBarRequired();
		}//internal void OnInsertComplete(int index)

		internal void OnClearComplete()
		{
			// The collection is empty now, so no index can stay valid. Icons are not flagged for
			// rebuild here.
			_indexActiveItem = -1;
            _indexHighlightedItem = -1;
			_indexMouseDownUpItem = -1;
			Invalidate();
		}//internal void OnClearComplete()

		internal void OnRemoveComplete(int index)
		{
			// Indexes after the removed one move down. For example, with the active item at 3,
			// removing 1 makes it 2. Removing the active item leaves no item active, and no other
			// item is activated in its place.
			if (index < _indexActiveItem && _indexActiveItem != -1)
				_indexActiveItem--;
			else if (index == _indexActiveItem)
				_indexActiveItem = -1;
			
			if (index < _indexHighlightedItem && _indexHighlightedItem != -1)
				_indexHighlightedItem--;
			else if (index == _indexHighlightedItem)
				_indexHighlightedItem = -1;
			
			_indexMouseDownUpItem = -1;
			RecalcNavigationBarRequired();
		}//internal void OnRemoveComplete(int index)

		internal void OnSetComplete(object newValue)
		{
			// Replacing an item discards the cached paths but does not force icon rebuilding. A
			// null replacement changes nothing.
			if (newValue != null)
			{
				DisposeGraphicsPathsCache();
				Invalidate();
			}
		}//internal void OnSetComplete(object newValue)
		
		private static int RestrictRange(int min, int max, int value)
		{
			// When max is below min, the result is max, which may be negative for a control
			// smaller than its padding.
			return Math.Min(max, Math.Max(min, value));
		} // RestrictRange

	
		/// <summary>
		/// Creates a matrix for radii of rounded rectangle shape.
		/// </summary>
		protected virtual void RecalculateControlView()
		{
			Rectangle controlRect = ClientRectangle;
			// The rounding is limited to half of the smaller side less the horizontal padding. For
			// example, width 200, height 400 and padding 4 on each side give (200 - 8) / 2 = 96.
			int maxAllowedRoundDiameter = (Math.Min(Width, Height) - ControlPadding.Horizontal) / 2;
			int detectedRoundDiameter = RestrictRange(0, maxAllowedRoundDiameter, _controlRoundDiameter);
			
			if (_controlGraphPath != null)
				_controlGraphPath.Dispose();
			// The old path is disposed before it is replaced, because OnPaint fills whatever this
			// field holds.
			_controlGraphPath = ToolsMethodsInternal.RoundGraphicsPathByRect(controlRect, detectedRoundDiameter);			
		}//protected virtual void RecalculateControlView()

		/// <summary>
		/// Creates a matrix for radii of rounded rectangle shapes - one for each item.
		/// </summary>
		protected virtual void RecalculateItemView()
		{
			// Item height is the image height plus the vertical margin above and below, less one
			// pixel. With the defaults, 36 + 2 * 5 - 1 = 45. GetItemRect steps by _itemHeight + 1,
			// so items sit 46 pixels apart. The cached item paths depend on this height, so they
			// are discarded here.
			_itemHeight = _itemImageSize.Height + (2 * _itemMargin.Height) - 1;

            DisposeGraphicsPathsCache();
		}//protected virtual void RecalculateItemView()
		
		/// <summary>
		/// Disposes the caache of the graphics emlements for each item
		/// </summary>
		internal void DisposeGraphicsPathsCache(){
			if (_itemPathCache != null)
			{
				foreach (GraphicsPath tempPath in _itemPathCache)
				{
					if (tempPath != null)
						tempPath.Dispose();
				}
				_itemPathCache = null;
			}
		}//internal void DisposeGraphicsPathsCache()
		
		/// <summary>
		/// Forces recreation of icons and recalculates the paths.
		/// </summary>
		public void RecalcNavigationBarRequired()
		{
			_isChangeItemsIcons = true;
			DisposeGraphicsPathsCache();
			Invalidate();
		}//public void RecalcNavigationBarRequired()
		
		/// <summary>
		/// <para>Sets the visibility of the item at the passed index.</para>
		/// <para>Invisible items are useful for dynamically adding or removing items to the bar, e.g. for multiple uses of the wizard
		/// depending on accounting scheme for swisss customers.</para>
		/// </summary>
		/// <param name="itemIndex">The index of the item which visibility state should be changed.</param>
		/// <param name="visible"><code>true</code> to meake visible, otherwise <code>false</code>.</param>
		/// <exception cref="ArgumentOutOfRangeException">The item index is out of range.</exception>
		/// <example>For an application which manages insurance formulars there are items that display eigther the main registration or, when no ensurances have been registered,
		/// the first-time registration wizard. Since that are large items, they could be present all time, but for each user are visible only one.</example>
		public void SetVisible(int itemIndex, bool visible) {
			// Hiding or showing an item shifts the visible indexes of the items after it, so paths
			// and icons are all rebuilt. Invalid indexes are left to the collection's indexer.
			Items[itemIndex].Visible = visible;
            RecalcNavigationBarRequired();
		}//public void SetVisible(int itemIndex, bool visible)

		/// <summary>
		/// <para>Gets the visibility of the item at the passed index.</para>
		/// <para>Invisible items are useful for dynamically adding or removing items to the bar, e.g. for multiple uses of the wizard
		/// depending on accounting scheme for swisss customers.</para>
		/// </summary>
		/// <param name="itemIndex">The index of the item which visibility state should be returned.</param>
		/// <returns><code>true</code> when the item at the specified index is visible, otherwise <code>false</code>.</returns>
		/// <example>For an application which manages insurance formulars there are items that display eigther the main registration or, when no ensurances have been registered,
		/// the first-time registration wizard. Since that are large items, they could be present all time, but for each user are visible only one.</example>
		public bool IsVisible(int itemIndex) {
			// Indexes at or beyond the count return false; negative indexes go to the indexer.
			if (itemIndex >= Items.Count)
				return false;
			return Items[itemIndex].Visible;
		}//public bool IsVisible(int itemIndex)

		/// <summary>
		/// Marks whether the item is to be shown with a star symbol which is often used to mark new "features" of new ersions.
		/// </summary>
		/// <param name="itemIndex">The index of the item to mark</param>
		/// <param name="note">True to mark with the symbol, otherwise false.</param>
		public void SetNote(int itemIndex, bool note) {
			Items[itemIndex].Note = note;
            RecalcNavigationBarRequired();
		}//public void SetNote(int itemIndex, bool note)
	
		/// <summary>
		/// Gets whether the note star symbol for the item at the specified index is set to show.
		/// </summary>
		/// <param name="itemIndex">The index of the item to mark.</param>
		/// <returns>True if the symbol is set to be shown, otherwise false.</returns>
		public bool IsNote(int itemIndex) {
			if (itemIndex >= Items.Count)
				return false;
			return Items[itemIndex].Note;
		}//public bool IsNote(int itemIndex)
	
		/// <summary>
		/// Marks wihether the item is to be shown with a exclamation mark symbol which often refers the item as m

        /// mandatory </summary>
		/// <param name="itemIndex">The index of the item to mark.</param>
		/// <param name="invalid">True to mark with a exclamation symbol, otherwise false.</param>
		public void SetInvalid(int itemIndex, bool invalid) {
			Items[itemIndex].Invalid = invalid;
            RecalcNavigationBarRequired();
		}//public void SetInvalid(int itemIndex, bool invalid)
	
		/// <summary>
		/// Gets whether the exclamation mark symbol for the item at the specified index is set to show.
		/// </summary>
		/// <param name="itemIndex">The index of the item to mark.</param>
		/// <returns>True if the symbol is set to be shown, otherwise false.</returns>
		public bool IsInvalid(int itemIndex) {
			if (itemIndex >= Items.Count)
				return false;
			return Items[itemIndex].Invalid;
		}//public bool IsInvalid(int itemIndex)
	
		/// <summary>
		/// Draws it all up &amp; running - looks quute tidy up actually !
		/// </summary>
		/// <param name="graphSurface">The surface on which to draw</param>
		/// <param name="itemIndex">The index of the item to draw.</param>
		protected virtual void DrawItem(Graphics graphSurface, int itemIndex)
		{
			if (!IsItemVisible(itemIndex))
				return;
			GraphicsPath itemGraphPath = GetGraphicsPath(itemIndex);
			NavigationBarItem navigationItem = Items[itemIndex];
			if (navigationItem == null || graphSurface == null)
				return;
			DrawingStateSettings drawSettings = GetDrawSettingsByState(navigationItem.State);

			Rectangle itemRect = GetItemRect(itemIndex);
            
			// Fill area with brush
			graphSurface.FillPath(drawSettings.BackBrush, itemGraphPath);
			
			// Draw border with pen
			graphSurface.DrawPath(drawSettings.BorderPen, itemGraphPath);
						
			// Simple assignment may be impossible under some circumstances !!
			Rectangle textRect = GetTextRect(itemRect);
			graphSurface.DrawString(navigationItem.Text, this.Font, drawSettings.TextBrush, textRect, _TextFormat);

            // Images are drawn only when enabled and when the image width is above zero, so a zero
            // size turns icons off without touching DisplayImages.
            if (DisplayImages && _itemImageSize.Width > 0)
            {
				DrawImage(graphSurface, navigationItem, itemIndex);
			}
		}//protected virtual void DrawItem(Graphics graphSurface, int itemIndex)
		
		protected virtual void DrawImage(Graphics graphSurface, NavigationBarItem navigationItem, int itemIndex)
		{
			if (navigationItem == null)
				return;
			Rectangle imageRect = GetImageRect(GetItemRect(itemIndex));

			if (navigationItem.ImageItem != null)
			{
				// Use the design property as an image
				ImageAttributes imgAttributes = new ImageAttributes();
				// Disabled items draw their own image through the grayscale matrix built in the
				// constructor.
				if (! navigationItem.Enabled)
					imgAttributes.SetColorMatrix(_disabledColorMatrix);
					
				Image image = navigationItem.ImageItem;
				graphSurface.DrawImage(image, imageRect, 0, 0,
					                        image.Width, image.Height, GraphicsUnit.Pixel, imgAttributes);
			}
            else
            {
                int index;
                index = GetVisibleIndex(itemIndex);
                // The default icon is built from the visible index, so it has to be rebuilt
                // whenever an item's visible position can change. The bar-wide flag forces this
                // for every item during one paint pass. The old cached image is disposed before it
                // is replaced.
                if (navigationItem.ChangeImage || _isChangeItemsIcons)
                {
                    if (navigationItem.DefaultItemImageCache != null)
                    {
                        navigationItem.DefaultItemImageCache.Dispose();
                    }
                    navigationItem.DefaultItemImageCache = navigationItem.GetImageForCurrentState(index);
                    navigationItem.ChangeImage = false;
                }
                if (navigationItem.DefaultItemImageCache != null)
                {
                    graphSurface.DrawImage(navigationItem.DefaultItemImageCache, imageRect);
                }    
            }
		}//protected virtual void DrawImage(Graphics graphSurface, NavigationBarItem navigationItem, int itemIndex)

		private DrawingStateSettings GetDrawSettingsByState(StatesOfItems stateOfItem)
		{
			DrawingState drawingState;
			// Disabled wins over every other flag. Highlighting and the active state only change
			// the look of enabled items, and other flags such as visited do not select a drawing
			// state.
			if ((stateOfItem & StatesOfItems.Highlighted) != 0)
			{
				if ((stateOfItem & StatesOfItems.EnabledItem) != 0)
				{
					// Enabled
					if ((stateOfItem & StatesOfItems.ActiveItem) != 0)
						drawingState = DrawingState.ActiveHighlighted;
					else
						drawingState = DrawingState.EnabledHighlighted;
				}
				else
					drawingState = DrawingState.Disabled;
			}
			else
			{
				if ((stateOfItem & StatesOfItems.EnabledItem) != 0)
				{
					// Enabled
					if ((stateOfItem & StatesOfItems.ActiveItem) != 0)
						drawingState = DrawingState.Active;
					else
						drawingState = DrawingState.Enabled;
				}
				else
					drawingState = DrawingState.Disabled;
			}
			return DrawSettings[drawingState];
		}//private DrawingStateSettings GetDrawSettingsByState(StatesOfItems stateOfItem)
		
		/// <summary>
		/// A keyboard move first raises BeforeHighlight. Only if that is not cancelled does
		/// SelectItem run, which raises BeforeSelect in turn.
		/// </summary>
		private void TrySelectByIndex(int newItemIndex)
		{
			NavigationBarCancelEventArgs eventArg = new NavigationBarCancelEventArgs(newItemIndex);
			OnBeforeHighlight(eventArg);
			
			// Check, if event has been canceled...
			if (!eventArg.Cancel)
				SelectItem(newItemIndex);
		}//private void TrySelectByIndex(int newItemIndex)
		
	
		#region control Events Handling
		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		[SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase")]
		protected override void WndProc(ref Message m)
		{
		    int msg = m.Msg;

		    // Answering WM_GETDLGCODE with DLGC_WANTARROWS makes the dialog manager deliver arrow
		    // keys to this control instead of using them to move focus. Without it, OnKeyDown
		    // would never see them. The message does not reach base.WndProc, so no other key
		    // classes are requested.
		    if (msg == WM_GETDLGCODE)
		    {
		        m.Result = (IntPtr)DLGC_WANTARROWS;
		        return;
		    }
        
	        base.WndProc (ref m);
		}//protected override void WndProc(ref Message m)
		
		protected override bool IsInputKey(Keys keyData)
		{
			// Mono sends no WM_GETDLGCODE: the arrow keys are claimed here as WndProc claims them on Windows.
			if (Type.GetType("Mono.Runtime") != null && (keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down))
				return true;
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Left and Up move to the nearest earlier item that is both enabled and visible.
				// Right and Down move to the nearest later one. When none exists the key does
				// nothing. With no active item (-1), the backward search starts at -2 and finds
				// nothing, while the forward search starts at item 0.
				case Keys.Left:
				case Keys.Up:
					int newIndex = GetPreviousEnabledAndVisibleIndex();
					if (newIndex != -1)
						TrySelectByIndex(newIndex);
					break;
				case Keys.Right:
				case Keys.Down:
					if (Items.Count != 0) {
						int nextEnabledIndex = GetNextEnabledAndVisibleIndex();
						if (nextEnabledIndex != -1)
							TrySelectByIndex(nextEnabledIndex);
					}
					break;
				default:
					base.OnKeyDown (e);
					break;
			}
		}//protected override void OnKeyDown(KeyEventArgs e)
		
		#endregion
	
		/// <summary>
		/// Gets tne rectangle of the text part of the sepcified navigation items.
		/// </summary>
		/// <param name="itemRect">The rectangle to be processed in the calculation.</param>
		/// <returns>A Rectangle with fitable to for the navigation item.</returns>
		protected Rectangle GetTextRect(Rectangle itemRect)
		{
			Rectangle textRect = itemRect;
			// With margin width 4, image width 45 and spacing 0, the text starts 49 pixels into
			// the item and is 45 + 0 + 8 = 53 pixels narrower. Without images it starts 8 pixels
			// in and is 12 pixels narrower.
			textRect.X += (_itemMargin.Width + ImageWidth + _imageTextSpacing);
			textRect.Width -= (ImageWidth + _imageTextSpacing + 2 * _itemMargin.Width);
			// Narrow items give a zero-width text box instead of a negative one.
			if (textRect.Width < 0)
				textRect.Width = 0;
            return textRect;
		}//protected Rectangle GetTextRect(Rectangle itemRect)
	
		/// <summary>
		/// Gets tne rectangle of the image part of the sepcified navigation items.
		/// </summary>
		/// <param name="itemRect">The rectangle to be processed in the calculation.</param>
		/// <returns>A Rectangle with fitable to for the navigation item.</returns>
		protected Rectangle GetImageRect(Rectangle itemRect)
		{
			// The height always comes from ItemImageSize, even when images are hidden. Only the
			// width switches to SPACE_X_NOIMAGE.
			Rectangle imageRect = new Rectangle(itemRect.X + _itemMargin.Width,
				itemRect.Y + _itemMargin.Height, ImageWidth, _itemImageSize.Height);
			return imageRect;
		}//protected Rectangle GetImageRect(Rectangle itemRect)

        /// <summary>
		/// Retrieve the actual visible index of the item with the given index.
		/// </summary>
		/// <remarks>With this method, the visible consecutive index of the item is calculated.</remarks>
		/// <param name="itemIndex">The index of the given item, either visible or not.</param>
		/// <returns>The index of the given item, but not counting the not visible items in the front.</returns>
		/// <example>Given following visibility state of items:<br/>
		/// index: 0, visibility state: visible<br/>
		/// index: 1, visibility state: not visible<br/>
		/// index: 2, visibility state: not visible<br/>
		/// index: 3, visibility state: visible<br/>
		/// index: 4, visibility state: visible<br/>
		/// GetVisibleIndex will return for the item 0 the value 0, for item one the value 0, for item 2 the value 0, for item 3 the value 1, and for item 4 the value 2.</example>
		public int GetVisibleIndex(int itemIndex)
		{
		    int visibleIndex = itemIndex;
			// The loop starts at itemIndex itself, so a hidden item is counted against its own
			// position. A hidden item therefore gets the slot of the next visible item after it.
			// itemIndex must be below Items.Count; -1 returns -1 without touching the list.
			for(int i=itemIndex; i >= 0; i--)
			{
				// Find count of invisible items before
				if (!Items[i].Visible)
					visibleIndex--;
			}
			return visibleIndex;
			
		}//public int GetVisibleIndex(int itemIndex)
		
		/// <summary>
		/// Determines whether the item at the specified index is visible.
		/// </summary>
		/// <param name="itemIndex">The index to test for visibility.</param>
		/// <returns><code>true</code> when if the Item at the specified index is visible, otherwise <code>false</code>.</returns>
		protected bool IsItemVisible(int itemIndex)
		{
			NavigationBarItem navigationItem = Items[itemIndex];
			return navigationItem.Visible;
		}//protected bool IsItemVisible(int itemIndex)

		/// <summary>
		/// Gets tne rectangle of the sepcified navigation items.
		/// </summary>
		/// <param name="itemIndex">The index of item which rectangle isto retrieved.</param>
		/// <returns>A Rectangle with fitable to for the navigation item.</returns>
		protected Rectangle GetItemRect(int itemIndex)
		{
			Rectangle itemRectangle = Rectangle.Empty;
			itemRectangle.X = ControlPadding.Left;
			itemRectangle.Y = ControlPadding.Top;
            int visibleIndex = GetVisibleIndex(itemIndex);
            // The offset uses the visible index, so hidden items take no space. For example, with
            // ControlPadding.Top 4 and visible index 2, Y = 4 + 46 * 2 = 96.
            itemRectangle.Y += (_itemHeight + 1) * visibleIndex;
			itemRectangle.Width = Width - ControlPadding.Horizontal;
			
			// When the control is narrower than its horizontal padding, the width stays at zero.
			if (itemRectangle.Width < 0)
				itemRectangle.Width = 0;
			itemRectangle.Height = _itemHeight;
			return itemRectangle;
		}//protected Rectangle GetItemRect(int itemIndex)
		
		/// <summary>
		/// Gets the matrix from cache or models it if absent.
		/// </summary>
		/// <param name="itemIndex">Index of the item to get graph path.</param>
		/// <returns></returns>
		protected GraphicsPath GetGraphicsPath(int itemIndex)
		{
			// Try to get from cache
			if (_itemPathCache != null && _itemPathCache[itemIndex] != null)
				return _itemPathCache[itemIndex];

			// Real modelling 
			GraphicsPath computedGraphPath;
			Rectangle itemRectangle = GetItemRect(itemIndex);
			computedGraphPath = ToolsMethodsInternal.RoundGraphicsPathByRect4(itemRectangle, _itemRoundingDiameters);
			
			// When no cache array exists, the new path is returned without being stored. It is
			// then rebuilt on every call until OnPaint allocates the array.
			if (_itemPathCache != null)
				_itemPathCache[itemIndex] = computedGraphPath;
				
			return computedGraphPath;
		}//protected GraphicsPath GetGraphicsPath(int itemIndex)

		/// <summary>
		/// Gets the index of item which is under the cursor.
		/// </summary>
		/// <param name="pointX">The X position of the cursor on the control.</param>
		/// <param name="pointY">The Y position of the cursor on the control.</param>
		/// <returns>The index of an item wincih inseects the point.</returns>
		protected virtual int GetIndexByPoint(int pointX, int pointY)
		{
			// Items could partially overlap. We use topmost of them
			int index = Items.Count;
			// Walks from the last item to the first and returns the highest-index visible item
			// whose path contains the point, or -1 when none does.
			while ((--index) >= 0)
			{
				// Checks if control inside this item. We must check from the last item.
				if(IsItemVisible(index))
				{
					GraphicsPath path = GetGraphicsPath(index);
					if(path.IsVisible(pointX, pointY))
						return index;
				}
			}
			return -1;   // There is no control under (pointX, pointY)
		}//protected virtual int GetIndexByPoint(int pointX, int pointY)
		#region Control drawing functions and event handler implementation
		/// <summary>
		/// Initialize regions and paths.
		/// </summary>
		/// <param name="e">Specification of the desired event.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			try
			{
				// A Font built for a family that is not installed comes back with a substitute
				// family. A name match against the resource string is therefore taken to mean the
				// wanted font is missing. The throw routes into the same generic fallback that a
				// constructor ArgumentException would reach.
				Font = new Font (Properties.Resources.fontTrebuchet , 13, FontStyle.Bold, GraphicsUnit.Pixel);
                
				if (String.Compare(Font.FontFamily.Name, Properties.Resources.fontMicrosoftSansSerif, true, CultureInfo.InvariantCulture) == 0)
					// The wanted font was not installed... use generic one then.
					throw new ArgumentException(Properties.Resources.fontNotSupportedErrorMessage);
			}
			catch (ArgumentException)
			{
				Font = new Font (FontFamily.GenericSansSerif, 13, FontStyle.Bold, GraphicsUnit.Pixel);
			}
			
			// Property setters skip recalculation until the handle exists, so the outer and item
			// paths are first built here.
			RecalculateControlView();
			RecalculateItemView();
		}//protected override void OnLoad(EventArgs e)

		/// <summary>
		/// Handles the OnPaint event.
		/// </summary>
		/// <param name="e">Specification of the desired event.</param>
		/// <remarks>This control is compatible with the high dpi feature since it uses logical units only.</remarks>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Graphics graphSurface = e.Graphics;
			graphSurface.SmoothingMode = SmoothingMode.HighQuality;
			// _controlGraphPath must have been built by OnLoad or OnResize before the first paint.
			graphSurface.FillPath (_backBrushInside, _controlGraphPath);
			// The cache array is created here, sized to the current item count. GetGraphicsPath
			// indexes it by item index, so every insert or remove must discard it (through
			// RecalcNavigationBarRequired) before the next paint. Otherwise its length no longer
			// matches Items.Count.
			if (_itemPathCache == null)
				_itemPathCache = new GraphicsPath[Items.Count];
			// Items are drawn from last to first, so where paths overlap, the lower index is
			// painted on top.
			for(int i = Items.Count - 1; i >= 0; i--)
			{
				DrawItem(graphSurface, i);
			}
			// Cleared only after all items are drawn, so a forced icon rebuild covers exactly one
			// full paint pass.
			_isChangeItemsIcons = false;
		}//protected override void OnPaint(PaintEventArgs e)
		#endregion Control drawing functions and event handler implementation
		
		#region Mouse and Keyboard Event Handling
		protected override void OnMouseLeave (EventArgs e)
		{
			try 
			{
				// Un-highlight whatever was highlighted
				if (_indexHighlightedItem >= 0 && _indexHighlightedItem < Items.Count) {
					Items[_indexHighlightedItem].Highlighted = false;
				}
				// Resetting the last item under the mouse means that re-entering the same item
				// raises BeforeHighlight again.
				_indexHighlightedItem = -1;
				_lastMouseOverItem = -1;
			}
			catch (ArgumentOutOfRangeException) 
			{}
			catch (NotSupportedException) 
			{}
			
			base.OnMouseLeave(e);
		}//protected override void OnMouseLeave (EventArgs e)
		
		protected virtual void OnBeforeHighlight(NavigationBarCancelEventArgs e)
		{
			EventHandler<NavigationBarCancelEventArgs> handler = BeforeHighlight;
			if (handler != null)
				handler(this, e);
		}//protected virtual void OnBeforeHighlight(NavigationBarCancelEventArgs e)
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			try {
				// Determine the overlapped item under cursor
				int overlappedIndex = GetIndexByPoint(e.X, e.Y);
				if (_lastMouseOverItem == overlappedIndex) {
					// Items was hold...
					return;
				}
				// Recorded before BeforeHighlight is raised. If a handler cancels, it is not asked
				// again until the cursor reaches a different item or leaves the control.
				_lastMouseOverItem = overlappedIndex;

				// The previous highlight is removed even when the new item's highlight is then
				// vetoed or the item is disabled, so at most one item is highlighted.
				if (overlappedIndex != _indexHighlightedItem)
				{
					// Remove highlighting : the item overlapped by the mouse changed
					if (_indexHighlightedItem >= 0)
					{
						if (Items.IsValidIndex(_indexHighlightedItem))
						{
							Items[_indexHighlightedItem].Highlighted = false;
						}
						_indexHighlightedItem = -1;
					}
					
					// Might be -1...
					if  (overlappedIndex >= 0) {
						// An item is overlapped by the mouse... set highlight if it is enabled
						NavigationBarItem overlappedItem = Items[overlappedIndex];
						if (overlappedItem.Enabled) {
							// Check, if non-active item should be overlapped
							NavigationBarCancelEventArgs eventArg = new NavigationBarCancelEventArgs(overlappedIndex);
							OnBeforeHighlight(eventArg);
							
							// Check, if event has been canceled...
							if (eventArg.Cancel) {
								// Relay on Cancel property...
								return;
							}

							overlappedItem.Highlighted = true;
							_indexHighlightedItem = overlappedIndex;
						}
					}
				}
			}
			catch (ArgumentOutOfRangeException) 
			{}
			catch (NotSupportedException) 
			{}
			
			base.OnMouseMove(e);
		}//protected override void OnMouseMove(MouseEventArgs e)
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Determine the overlapped item under cursor
			_indexMouseDownUpItem = GetIndexByPoint(e.X, e.Y);
			base.OnMouseDown(e);
		}//protected override void OnMouseDown(MouseEventArgs e)
		
		/// <summary>
		/// BeforeSelect handlers may veto the move and may redirect it to another index through
		/// NewIndex. The redirected item must be enabled, otherwise false is returned and
		/// AfterSelect is not raised. Selecting the already active index still raises AfterSelect,
		/// although ActivateItem changes nothing.
		/// </summary>
		public bool SelectItem(int newActiveIndex)
		{
			// Fire the corresponding event
			bool success = BeforeSelectFireAlarm (true, _indexActiveItem, ref newActiveIndex);
			if (success)
			{
				INavigationBarItem navigationItem = Items[newActiveIndex];
				if (navigationItem.Enabled)
				{
					ActivateItem(newActiveIndex);

					// Control, who does not want to know the new index for some reasons...
					AfterSelectFireAlarm(newActiveIndex);
				}
				else
					return false;
			} // if (success) 
			return success;
		}//public bool SelectItem(int newActiveIndex)
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			int upIndex = GetIndexByPoint(e.X, e.Y);
			if(upIndex < 0)
			{
				// Mouse up occures out of item... no events detected
				_indexMouseDownUpItem = -1;
			}
			else if(upIndex == _indexMouseDownUpItem)
			{
				// Mouse click on the same item has been detected
				if(upIndex != _indexActiveItem)
				{
					if (upIndex == _indexHighlightedItem)
					{
						SelectItem (upIndex);
					}
				}
			}
			base.OnMouseUp(e);
		}//protected override void OnMouseUp(MouseEventArgs e)
		#endregion Mouse and Keyboard Event Handling
		#region Resize and SizeChanged Event Handlers
		protected override void OnSizeChanged(EventArgs e)
		{
			// Call this in case of changing Size property in runtime
			base.OnSizeChanged (e);
			// Before the handle exists, there is nothing to recalculate, because OnLoad will build
			// the paths.
			if(IsHandleCreated)
			{
				RecalculateControlView();
				RecalculateItemView();
			}
		}//protected override void OnSizeChanged(EventArgs e)
		
		protected override void OnResize(EventArgs e)
		{
			// Call this in case of resizing control in designer
			RecalculateControlView();
			RecalculateItemView();
			Invalidate();
			base.OnResize(e);
		}//protected override void OnResize(EventArgs e)
		#endregion Resize and SizeChanged Event Handlers
		#region Events Definition Outside Accessors
		/// <summary>
		/// Specifies the font used for drawing the texts of the wizard bar items.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font Font {
			get { return base.Font;}
			set { base.Font = value;}
		}//public override Font Font
		#endregion
		#region Before and After Select Event Invokers
		/// <summary>
		/// Registers the handlers for the before select event (when an item is about to be activated).
		/// </summary>
		/// <param name="beforeSelectArgs">An object of class <see cref="NavigationBarCancelEventArgs"/> with the event parameters, to be published to the handlers.</param>
		protected virtual void OnBeforeSelect(NavigationBarCancelEventArgs beforeSelectArgs) {
			EventHandler<NavigationBarCancelEventArgs> handler = BeforeSelect;
			if (handler != null)
				handler(this, beforeSelectArgs);
		}//protected virtual void OnBeforeSelect(NavigationBarCancelEventArgs beforeSelectArgs)
		
		/// <summary>
		/// Registers the handlers for the before select event and publish it to the subscribers.
		/// </summary>
		/// <param name="isCanChange">Indicate whether the selection is permitted.</param>
		/// <param name="oldIndex">The index of the item currently marked as being selected.</param>
		/// <param name="newIndex">The index of the item which will be currently marked as being selected, if the event is not vetoed.</param>
		/// <returns><code>true</code> if the select event as passed the subscribers without being canceled, <code>false</code> otherwise.</returns>
		protected virtual bool BeforeSelectFireAlarm(bool isCanChange, int oldIndex, ref int newIndex)
		{
			NavigationBarCancelEventArgs beforeSelectArgs
				= new NavigationBarCancelEventArgs(isCanChange, newIndex);
			OnBeforeSelect(beforeSelectArgs);

            // The handler's NewIndex is copied back through the ref parameter, so the caller goes
            // on with the redirected index.
            newIndex = beforeSelectArgs.NewIndex;
			return beforeSelectArgs.IsCanChange;
		}//protected virtual bool BeforeSelectFireAlarm(bool isCanChange, int oldIndex, ref int newIndex)
		
		/// <summary>
		/// Publish the event that an item has been activated by calling all registered event handlers.
		/// </summary>
		/// <param name="afterSelectArgs">The event parameter to be given to the event handlers.</param>
		protected virtual void OnAfterSelect(NavigationBarSelectEventArgs afterSelectArgs) {
			EventHandler<NavigationBarSelectEventArgs> handler = AfterSelect;
			if (handler != null)
				handler(this, afterSelectArgs);
		}//protected virtual void OnAfterSelect(NavigationBarSelectEventArgs afterSelectArgs)
			
		/// <summary>
		/// Fires an alarm for the after select event without serching for changes and canceling of it.
		/// </summary>
		/// <param name="newIndex">The index of the item being set to active and individually copied into the attribute oldIndex.</param>
		protected virtual void AfterSelectFireAlarm(int newIndex) {
			NavigationBarSelectEventArgs afterSelectArgs
				= new NavigationBarSelectEventArgs(newIndex);
			OnAfterSelect(afterSelectArgs);
		}//protected virtual void AfterSelectFireAlarm(int newIndex)
		#endregion		
		#region Cached Structures
		/// <summary>
		/// Stores data of control - paths and regions
		/// </summary>
		private GraphicsPath[] _itemPathCache;
		#endregion Cache Structures Need Functions
		#region Dispose & Initial Components
		/// <summary>
		/// Dispose the gui resources when finished.
		/// </summary>
		/// <param name="disposing"><code>true</code> if managed raw resources are being disposed, <code>false</code> when unmanaged raw resources are being disposed.</param>
		protected override void Dispose(bool disposing) {
			//If we do something - those buggers called gdi objects created from here should be disposed !!
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}//if

				if (_itemsList != null)
				{
					foreach (NavigationBarItem navigationBarItem in _itemsList)
					{
						if (navigationBarItem != null)
						{
							// Each item is detached from the bar before it is disposed.
							navigationBarItem.ParentControl = null;
							navigationBarItem.Dispose();
						}
					}
				}

				if (_drawSettings != null)
					_drawSettings.Dispose();
				if (_backBrushInside != null)
					_backBrushInside.Dispose();
					
				DisposeGraphicsPathsCache();

				if (_controlGraphPath != null)
					_controlGraphPath.Dispose();
				}//if
			// Finaly let this bugger to his deeds ;-)
			base.Dispose (disposing);
		}//protected override void Dispose(bool disposing)

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			SuspendLayout();
			Margin=new Padding(0);
			Name="NavigationBar";
			ResumeLayout(false);
		}//private void InitializeComponent()
		#endregion Dispose & Initial Components
	}//public class NavigationBar : UserControl, INavigationBar
}//namespace Tallatix.WizardFramework
