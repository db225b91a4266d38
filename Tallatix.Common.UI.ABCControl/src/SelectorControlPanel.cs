using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Tallatix.Common.UI.ABCControl
{
    /// <summary>
    /// This control displays a collection of buttons. In addition, 
    /// this class supports the <see cref="IList"/>, <see cref="ICollection"/>, <see cref="IEnumerable"/> interfaces.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SelectorControlPanel : Panel, IList<SelectorButton>
    {
        private IContainer components = null;

        private readonly List<SelectorButton> _buttonList = new List<SelectorButton>();

        /// <summary>
        /// default constructor
        /// </summary>
        public SelectorControlPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor that adds the control to the given container
        /// </summary>
        /// <param name="container"></param>
        public SelectorControlPanel(IContainer container)
        {
            // The panel joins the container first so the container disposes it along with itself.
            container.Add(this);
            InitializeComponent();
        }

        // Cleanup
        /// <summary>
        /// Clean up any resources being used by this control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            Margin = new Padding(0, 0, 0, 0);
        }


        private void AddButton(SelectorButton button)
        {
            if (button == null)
                return;

            Point tmpLocation = new Point(0,0);

            // The panel is made at least wide enough for this button and its margin.
            if (Width < button.Width + button.Margin.Left)
                Width = button.Width + button.Margin.Left;

            if(_buttonList.Count == 0)
            {
                button.Location = tmpLocation;
            }
            else
            {
                // For example, if the last button is at X 10 with width 50 and the new margin is
                // 3, the new X is 63 and the panel width is 63 + new width + 3.
                tmpLocation = _buttonList[_buttonList.Count-1].Location;
                tmpLocation.X = tmpLocation.X + button.Margin.Left;
                int tmpWidth = _buttonList[_buttonList.Count-1].Width;
                button.Location = new Point(tmpLocation.X+tmpWidth, tmpLocation.Y);
                Width = button.Location.X + button.Width + button.Margin.Left;
            }

            //add button and register methods
            Controls.Add(button);
            button.SizeChanged += ButtonSizeChanged;
        }

        private void InsertButton(SelectorButton button, int index)
        {
            if (button == null || index < 0)
                return;

            // Inserting at the end, or into an empty panel, is the same as appending.
            if (_buttonList.Count == 0 || index == _buttonList.Count)
            {
                AddButton(button);
                return;
            }

            Point location = GetButtonLocation(index);
            int totalWidth = button.Width + button.Margin.Left;
            Width += totalWidth;

            // Every child control must be a SelectorButton, since foreach casts each one. The new
            // button is added after this loop, so it is not shifted.
            foreach (SelectorButton item in Controls)
            {
                Point loc = item.Location;
                if (loc.X >= location.X)
                    item.Location = new Point(item.Location.X + totalWidth, item.Location.Y);
            }

            button.Location = location;

            Controls.Add(button);
            button.SizeChanged += ButtonSizeChanged;
        }

        private void RemoveButton(SelectorButton button)
        {
            if (_buttonList.Count < 1 || button == null)
                return;

            Point deletedLocation = button.Location;
            int totalWidth;
            // Only the last button is removed without its left margin. For any other, the buttons
            // after it move left by width plus margin, for example 40 + 3 = 43.
            if (_buttonList.IndexOf(button) == _buttonList.Count - 1)
                totalWidth = button.Width;
            else
                totalWidth = button.Width + button.Margin.Left;
            // The button leaves Controls first so the loop below does not shift the removed button
            // itself.
            Controls.Remove(button);
            button.SizeChanged -= ButtonSizeChanged;

            foreach (SelectorButton item in Controls)
            {
                Point loc = item.Location;
                if (loc.X >= deletedLocation.X)
                    item.Location = new Point(item.Location.X - totalWidth, item.Location.Y);
            }
        }

        /// <summary>
        /// method is called with a list index
        /// </summary>
        /// <param name="index"></param>
        private void RemoveButtonAt(int index)
        {
            if (_buttonList.Count < 1 || index < 0)
                return;

           SelectorButton button = _buttonList[index];
           if (button != null)
               RemoveButton(button);
        }

        private Point GetButtonLocation(int index)
        {
            return _buttonList[index].Location;
        }

        /// <summary>
        /// if button size is changed, we have to recaluclate the position of all other buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSizeChanged(object sender, EventArgs e)
        {
            Point newLocation = new Point(0,0);
            int oldWidth =0;

            // Lays out the buttons left to right in list order, each after the previous one
            // plus its own left margin. With margins 3 and widths 50 and 40, the X values are 3
            // and 56 and the panel width is 99.
            foreach (SelectorButton button in _buttonList)
            {
                button.Location = new Point(newLocation.X + button.Margin.Left + oldWidth, newLocation.Y);
                newLocation = button.Location;
                oldWidth = button.Width;
                Width = button.Location.X + button.Width + button.Margin.Left;
            }
        }

        /// <summary>
        /// hide the automatic size, because we want to resize our control automaticaly
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return false;
            }
            set
            {
                // Kept false so that only the layout methods here set the panel size.
                base.AutoSize = false;
            }
        }

        /// <summary>
        /// public method to refresh the button positions
        /// </summary>
        public void RefreshButtons()
        {
            // The handler uses neither sender nor arguments, so null is passed.
            ButtonSizeChanged(this, null);
        }

        #region IList
        public int IndexOf(SelectorButton item)
        {
            return _buttonList.IndexOf(item);
        }

        /// <summary>
        /// The layout runs before the list changes, because InsertButton reads the button now at
        /// index and puts the new one in its place. A negative index skips the layout, and the list
        /// insert then throws.
        /// </summary>
        public void Insert(int index, SelectorButton item)
        {
            InsertButton(item, index);
            _buttonList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            // The layout step has to read the entry before the list drops it.
            RemoveButtonAt(index);
            _buttonList.RemoveAt(index);
        }

        public SelectorButton this[int index]
        {
            get { return _buttonList[index]; }
            set
            {
                // A null value is ignored. The old button is removed and the new one is inserted
                // in its place.
                if (value != null)
                {
                    RemoveAt(index);
                    Insert(index, value);
                }
            }
        }
        #endregion

        #region ICollection<SelectorButton> Members

        public void Add(SelectorButton item)
        {
            // This must run after AddButton, which places the new button after the current last
            // list entry.
            AddButton(item);
            _buttonList.Add(item);
        }

        public void Clear()
        {
            _buttonList.Clear();
            Controls.Clear();
        }

        public bool Contains(SelectorButton item)
        {
            return _buttonList.Contains(item);
        }

        public void CopyTo(SelectorButton[] array, int arrayIndex)
        {
            _buttonList.CopyTo(array, arrayIndex);
        }

        public bool Remove(SelectorButton item)
        {
            RemoveButton(item);
            return _buttonList.Remove(item);
        }

        public int Count
        {
            get { return _buttonList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable<SelectorButton> Members

        IEnumerator<SelectorButton> IEnumerable<SelectorButton>.GetEnumerator()
        {
            return _buttonList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<SelectorButton>) this).GetEnumerator();
        }

        #endregion
    }
}
