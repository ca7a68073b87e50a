/*
 * Starts the Windows Forms message loop with FormMain as the main form.
 */
using System;
using System.Windows.Forms;

namespace SecurityCoder
{
  static class Program
  {
    [STAThread]
    static void Main()
    {
      Application.Run(new FormMain());
    }
  }
}
