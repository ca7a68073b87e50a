/*
 * Exercises the OptionSelected event of the options panels. PanelOptionsVertical numbers a
 * selected tree node by its place in a depth-first walk, and SetOptionSelected on a
 * PanelOptionsList or a PanelOptionsTree raises the event only where the value passed matches an
 * item. CreateControl is called before selecting, so the child controls exist without showing a
 * form.
 */
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using CalraRio.Panels.Options;
using Xunit;

namespace SecurityCoder.Tests.CalraRioTests
{
    public class PanelOptionsTests
    {
        // A{A1, A2}, B: B is the fourth node of the depth-first walk.
        [Fact]
        public void VerticalReportsDepthFirstNumber()
        {
            using (PanelOptionsVertical tPanel = new PanelOptionsVertical())
            {
                tPanel.Nodes.Add(new TreeNode("A", new TreeNode[] { new TreeNode("A1"), new TreeNode("A2") }));
                tPanel.Nodes.Add(new TreeNode("B"));
                int tIntOption = -1;
                tPanel.OptionSelected += (s, e) => tIntOption = e.OptionSelected;
                tPanel.CreateControl();

                TreeView tTreeView = tPanel.Controls.OfType<TreeView>().Single();
                // Nodes[1] is B; depth-first counting gives A 0, A1 1, A2 2 and B 3, so the number
                // is zero-based.
                tTreeView.SelectedNode = tTreeView.Nodes[1];
                Assert.Equal(3, tIntOption);
            }
        }

        // The list finds an equal object, the tree only the very same one.
        [Theory]
        [InlineData(typeof(PanelOptionsList), true)]
        [InlineData(typeof(PanelOptionsTree), false)]
        public void SetOptionSelectedWithEqualObject(System.Type tType, bool tBoolRaised)
        {
            using (PanelOptions tPanel = (PanelOptions)System.Activator.CreateInstance(tType))
            {
                tPanel.Items = new ArrayList { new PanelOptions.ItemProperties(1, "One", "") };
                object tSelected = null;
                tPanel.OptionSelected += (s, e) => tSelected = e.ObjectToReturn;
                tPanel.CreateControl();

                // This boxed 1 equals the item's boxed 1 by Equals but is a different reference,
                // which is what tells the two panel kinds apart.
                tPanel.SetOptionSelected(1);
                Assert.Equal(tBoolRaised ? (object)1 : null, tSelected);
            }
        }
    }
}
