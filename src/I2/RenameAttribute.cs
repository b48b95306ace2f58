using UnityEngine;

namespace I2
{
	/// <summary>
	/// Inspector attribute carrying a display name, a tooltip and a horizontal offset. All three
	/// are fixed once the attribute is constructed.
	/// </summary>
	public class RenameAttribute : PropertyAttribute
	{
		public readonly string Name;
		public readonly string Tooltip;
		public readonly int HorizSpace;

		/// <summary>
		/// Extend the Behaviour of the inspector
		/// </summary>
		/// <param name="name">Desired Name in the inspector</param>
		/// <param name="tooltip">Tooltip that shows on mouse over</param>
		/// <param name="hspace">In pixels, the diestance of the object from the right edge of the editor window</param>
		public RenameAttribute(int hspace, string name, string tooltip = null)
		{
			this.Name = name;
			this.Tooltip = tooltip;
			this.HorizSpace = hspace;
		}

		/// <summary>
		/// Uses a horizontal offset of 0.
		/// </summary>
		public RenameAttribute(string name, string tooltip = null) : this(0,name,tooltip)
		{ }
	}
}
