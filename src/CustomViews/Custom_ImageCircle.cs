/*
 * An Image subclass with no members of its own; it only gives the control a distinct type.
 */
using Xamarin.Forms;

namespace Garsania.CustomViews

{
	public class Custom_ImageCircle : Image
	{
	}
}
