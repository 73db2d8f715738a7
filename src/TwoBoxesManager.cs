/*
 * Moves string items between a source ListBox and a destination ListBox through an add button, a
 * delete button and double-clicks, and shows a tooltip for items too wide to fit. The constructor
 * wires every handler, so the controls work as soon as an instance exists. EnableAndFill loads
 * both lists, and DisableAndClear empties and disables them. Each selection change in the
 * destination list passes its selected strings to the one registered callback. Selection handlers
 * enable the matching button, and add or delete then disables it again until the next selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace RevitToDWG
{
    /// <summary>
    /// Обработка логики для диалоговых окон, которые в WinForms 
    /// (ну как в примере для mapping class dialog)
    /// </summary>
    /// <remarks>
    /// Это может быть е самый лучший способ кодинга,
    /// но он работает как надо и не требует много кода.
    /// </remarks>
    public class TwoBoxesManager
    {
        public ListBox listFrom;
        public ListBox listTo;
        public Button butAdd;
        public Button butDel;
        /// <summary>
        /// Static, so every instance shares this mode flag. It is set once, by whichever list first
        /// raises a selection change, and is never changed after that.
        /// </summary>
        private static bool bModeIsAdd;
        /// <summary>
        /// Static as well, so constructing any instance resets it to true for all instances.
        /// </summary>
        private static bool bFirstTime;
        /// <summary>
        /// One tooltip serves both lists, and each handler hides or shows it against its own list.
        /// </summary>
        System.Windows.Forms.ToolTip toolTip;

        public delegate void CallbackEventHandler(List<string> selected);

        /// <summary>
        /// Holds at most one handler, because registerCallBack assigns it instead of adding to it.
        /// </summary>
        public event CallbackEventHandler? Callback;

        /// <summary>
        /// Construct by two <see cref="ListBox">ListBox</see>
        /// and two <see cref="Button">Button</see> controls.
        /// </summary>
        /// <param name="listFrom_p">Source list box.</param>
        /// <param name="listTo_p">Destination list box.</param>
        /// <param name="butAdd_p">Button that moves Revit categories from the left side to right list.</param>
        /// <param name="butDel_p">Button that deletes selected layers reference to Revit categories. </param>
        public TwoBoxesManager(ref ListBox listFrom_p, ref ListBox listTo_p,
                           ref Button butAdd_p, ref Button butDel_p)
        {
            listFrom = listFrom_p;
            listTo = listTo_p;
            butAdd = butAdd_p;
            butDel = butDel_p;

            // register event handlers
            this.listFrom.SelectedIndexChanged += ListFrom_SelectedIndexChanged;
            this.listFrom.MouseDoubleClick += ListFrom_MouseDoubleClick;

            this.listTo.SelectedIndexChanged += ListTo_SelectedIndexChanged;
            this.listTo.MouseDoubleClick += ListTo_MouseDoubleClick;

            this.butAdd.Click += ButAdd_Click;
            this.butDel.Click += ButDel_Click;

            this.listFrom.MouseMove += ListFrom_p_MouseMove;
            this.listTo.MouseMove += ListTo_MouseMove;

            Callback = null;
            bFirstTime = true;

            toolTip = new ToolTip();
        }

        private void ListTo_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the pointer is not over an item, and the tooltip is
            // then hidden.
            int idx = this.listTo.IndexFromPoint(e.Location);

            if (idx == -1)
            {
                toolTip.Hide(this.listTo);
            }
            else
            {
                string s = this.listTo.Items[idx].ToString();
                if (checkTextSize(s, this.listTo)) toolTip.Show(s, this.listTo);
                else toolTip.Hide(this.listTo);
            }
        }

        // Приходится вычислять ширину текста в ListBox, так как 
        // ToolTip у ListBox отображается в том случае, когда текст 
        // вылазит за правый край вообще, но ControlWithToolTip.. 
        private bool checkTextSize(string tip, System.Windows.Forms.ListBox box)
        {
            System.Drawing.SizeF tipSize = new System.Drawing.SizeF();
            int maxWidth = 1000;
            // The usable width leaves out a vertical scrollbar width. For example, a box 200 wide
            // with a 17-wide scrollbar gives 183, so text measuring 190 returns true and shows the
            // tooltip.
            int boxWidth = box.Width - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
            // The Graphics always comes from listTo, even when measuring a listFrom item, while
            // the font comes from the box passed in.
            System.Drawing.Graphics graphics = this.listTo.CreateGraphics();
            // The 1000 limit is the layout width given to MeasureString for wrapping. Text wider
            // than that cannot report a width above 1000.
            tipSize = graphics.MeasureString(tip, box.Font, maxWidth);
            graphics.Dispose();

            return (tipSize.Width > boxWidth);
        }

        private void ListFrom_p_MouseMove(object sender, MouseEventArgs e)
        {
            int idx = this.listFrom.IndexFromPoint(e.Location);

            if (idx == -1)
            {
                toolTip.Hide(this.listFrom);
            }
            else
            {
                string s = this.listFrom.Items[idx].ToString();
                if (checkTextSize(s, this.listFrom)) toolTip.Show(s, this.listFrom);
                else toolTip.Hide(this.listFrom);
            }
        }

        #region Events handling 

        private void ListTo_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The delete button is enabled only while listTo has a selection, so a double-click
            // with nothing selected does nothing.
            if (this.butDel.Enabled) ButDel_Click(sender, e);
        }

        private void ListFrom_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.butAdd.Enabled) ButAdd_Click(sender, e);
        }

        private void ButDel_Click(object sender, EventArgs e)
        {
            ListBox.SelectedObjectCollection sel = this.listTo.SelectedItems;
            // Strings are collected first and removed afterwards, so listTo's SelectedItems is not
            // changed while it is being enumerated.
            List<string> holder = new List<string>();
            foreach (var val in sel)
            {
                string s = val.ToString();
                holder.Add(s);
                // Items go back to listFrom without a duplicate check.
                this.listFrom.Items.Add(s);
            }

            foreach (var val in holder)
            {
                // Remove takes the first equal string, so when listTo holds duplicates, that one
                // may not be the selected one.
                this.listTo.Items.Remove(val);
            }
            this.listTo.ClearSelected();
            this.butDel.Enabled = false;
        }

        private void ButAdd_Click(object sender, EventArgs e)
        {
            List<string> holder = new List<string>();
            ListBox.SelectedObjectCollection sel = this.listFrom.SelectedItems;
            foreach (var val in sel)
            {
                string s = val.ToString();

                // A string already present in listTo is skipped and is not added to holder, so it
                // stays in listFrom.
                if (this.listTo.Items.Contains(s)) continue;

                this.listTo.Items.Add(s);
                holder.Add(s);
            }
            foreach (var val in holder)
            {
                this.listFrom.Items.Remove(val);
            }
            this.listFrom.ClearSelected();
            this.butAdd.Enabled = false;
        }

        private void ListTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If listTo changes selection first, the mode becomes delete, and the branch below
            // never runs.
            if (bFirstTime)
            {
                bFirstTime = false;
                // mode here defines buts behaviour
                bModeIsAdd = false;
            }
            if (bModeIsAdd)
            {
                // Runs only in add mode. Selecting in listTo clears listFrom's selection so that
                // just one button is active.
                this.listFrom.ClearSelected();
                this.butAdd.Enabled = false;
                this.butDel.Enabled = true;
            }
            // This line overrides the button state set above and tracks only whether listTo has a
            // selection.
            this.butDel.Enabled = this.listTo.SelectedIndices.Count > 0;

            ListBox.SelectedObjectCollection sel = this.listTo.SelectedItems;
            List<string> holder = new List<string>();
            foreach (var val in sel)
            {
                holder.Add(val.ToString());
            }
            // The callback gets the text of every selected listTo item, or an empty list once the
            // selection is cleared.
            if (Callback != null) Callback(holder);
        }

        private void ListFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bFirstTime)
            {
                bFirstTime = false;
                // mode here defines buts behaviour
                bModeIsAdd = true;
            }
            // Runs only in delete mode, where selecting in listFrom clears listTo's selection.
            if (!bModeIsAdd)
            {
                this.listTo.ClearSelected();
                this.butAdd.Enabled = true;
                this.butDel.Enabled = false;
            }
            this.butAdd.Enabled = this.listFrom.SelectedIndices.Count > 0;
        }

        #endregion

        // low level call from outside
        /// <summary>
        /// Disable all the control, clear list boxes.
        /// </summary>
        public void DisableAndClear()
        {
            // Clearing items without touching Callback leaves the registered handler in place.
            listFrom.Items.Clear();
            listFrom.Enabled = false;
            listTo.Items.Clear();
            listTo.Enabled = false;
            butAdd.Enabled = false;
            butDel.Enabled = false;
        }

        /// <summary>
        /// Optionally enable and fill list boxes from different sources.
        /// </summary>
        public void EnableAndFill(List<string> forBoxFrom, List<string> forBoxTo, Boolean enable)
        {
            // filling from source
            listFrom.Items.Clear();
            // Both lists are replaced completely, and the lists are not compared, so a string can
            // end up in both.
            foreach (var item in forBoxFrom)
            {
                listFrom.Items.Add(item);
            }
            listTo.Items.Clear();
            foreach (var item in forBoxTo)
            {
                listTo.Items.Add(item);
            }
            listFrom.Enabled = enable;
            listTo.Enabled = enable;

            // Both buttons start disabled whatever the enable argument is. A later selection
            // change turns one on.
            butAdd.Enabled = false;
            butDel.Enabled = false;
        }

        public void registerCallBack(CallbackEventHandler handler)
        {
            // Replaces any earlier handler. Passing null turns the notification off.
            Callback = handler;
        }
    }
}
