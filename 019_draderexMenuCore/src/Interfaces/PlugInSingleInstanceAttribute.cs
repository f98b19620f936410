/*
 * Attribute allowed only on interfaces; it stores in SingleInstanceRequired whether a single
 * active implementation is required.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Marks a plug in interface of which only one implementation may be active.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class PlugInSingleInstanceAttribute : Attribute
	{
		#region private Members
		private bool _singleInstanceRequired;
		#endregion

		#region Constructor
		/// <summary>
		/// Writing [PlugInSingleInstance] with no arguments chains to the bool constructor with
		/// true.
		/// </summary>
		public PlugInSingleInstanceAttribute()
			: this(true)
		{
		}

		/// <summary>
		/// Passing false keeps the attribute on the interface but marks single instance as not
		/// required.
		/// </summary>
		public PlugInSingleInstanceAttribute(bool singleInstanceRequired)
		{
			SingleInstanceRequired = singleInstanceRequired;
		}
		#endregion

		#region SingleInstanceRequired Property
		public bool SingleInstanceRequired
		{
			get { return _singleInstanceRequired; }
			set { _singleInstanceRequired = value; }
		}
		#endregion
	}
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
