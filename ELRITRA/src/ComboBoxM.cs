using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;

namespace ELRITRA {
    partial class ComboBoxM : ComboBox {
        int Ind = -1;
        public delegate void HoverEventHandler(object sender, HoverEventArgs e);
        
        public class HoverEventArgs : EventArgs {
            private int _itemIndex;
            public int itemIndex {
                get { return _itemIndex; }
                set { _itemIndex = value; }
            }
        }

        public event HoverEventHandler Hover;

        public ComboBoxM() {
            InitializeComponent();
        }

        protected virtual void OnHover(HoverEventArgs e) {
            HoverEventHandler handler = Hover;
            if (handler != null) {
                handler(this, e);
            }
        }

        private const uint WM_CTLCOLORLISTBOX = 0x134; ///< message Windows Forms doesn't wrap

        private int yPos;
        private int xPos;

        protected override void WndProc(ref System.Windows.Forms.Message msg) {
            // trap the message before the base class handles the message
            if (msg.Msg == WM_CTLCOLORLISTBOX) {
                // the ComboBox list is being drawn - find out which item is hovered
                int item = 0;
                Point pt = this.PointToClient(Cursor.Position);   // convert screen cords to combo box cords
                xPos = pt.X;
                yPos = pt.Y - this.Size.Height-1;   // the list of the combo box starts at zero + height of combo box and -1 border
                // The loop below consumes yPos, so the unreduced offset is kept for the bounds
                // check.
                int yCopy = yPos;
                // Integer division by repeated subtraction: with ItemHeight 15, an offset of 40
                // gives item 2.
                while (yPos >= this.ItemHeight) {                // if the y position is greater then the hitem height
                    yPos -= this.ItemHeight;                  // subtract the item height
                    item += 1;                           // adding 1 to the item index
                }
                if (xPos <= this.Width && xPos >= 1 && yCopy >= 0 && yCopy <= this.ItemHeight*18) {    // if the x value is in the combobox
                    HoverEventArgs e = new HoverEventArgs();
                    // Points below the last entry report the last index; with 5 items a computed 7
                    // becomes 4. With no items this gives -1.
                    e.itemIndex = item > this.Items.Count -1 ? this.Items.Count-1 : item;
                    // Hover fires only when the computed index differs from the last one reported,
                    // so a pointer that stays on one entry raises no repeat events while the list
                    // redraws.
                    if (Ind != e.itemIndex) {
                        OnHover(e);                      // then raise the event sending item index
                        Ind = e.itemIndex;
                    }
                }
            }
            // Runs for every message, including the trapped one, so the list is still painted
            // normally.
            base.WndProc(ref msg);  // send messages to the base class 
        }

        private void ComboBoxM_DropDown(object sender, EventArgs e) {
            // Resetting to -1 makes the first hovered entry after each opening always raise Hover,
            // even if it matches the entry from the previous opening.
            Ind = -1;
        }
    }
}
