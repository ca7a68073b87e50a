/*
 * Declares a delegate type that takes the color-change event arguments.
 */
namespace CalraRio.Headers
{
    public delegate void DelegateVoidFuncColorChangedEventArgs(ColorChangedEventArgs e);
}
