/*
 * Event argument that carries the index of a selected option; the parameterless constructor leaves
 * the index at -1, and the nested delegate gives the handler signature for this argument.
 */
using System;

namespace CalraRio.Panels.Options
{
    /// <summary>
    /// Used to provide the index of the selected option
    /// </summary>
    public class EventArgsOptionSelected : System.EventArgs
    {
        private int mIntOptionSelected = -1;

        public EventArgsOptionSelected()
        {
        }

        public EventArgsOptionSelected(int tIntOptionSelected)
        {
            mIntOptionSelected = tIntOptionSelected;
        }

        public int OptionSelected
        {
            get { return mIntOptionSelected; }
        }

        public delegate void DelegateVoidFuncObjectOptionSelectedEventArgs(object sender, EventArgsOptionSelected e);
    }
}
