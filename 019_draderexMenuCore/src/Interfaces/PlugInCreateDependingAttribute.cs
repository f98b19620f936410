/*
 * Attribute for interfaces and classes that lists the plug-in types tied to the marked one. The
 * single-type constructor wraps its argument in a one-element array.
 */
using System;

namespace draderex.Menu.Core.Interfaces
{
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
	public class PlugInCreateDependingAttribute : Attribute
	{
		private Type[] _dependingPlugIns;

		public Type[] DependingPlugIns {
			get {
				return _dependingPlugIns;
			}
			set {
				_dependingPlugIns = value;
			}
		}

		public PlugInCreateDependingAttribute(Type dependingPlugIn)
		{
			_dependingPlugIns = new Type[1] {
				dependingPlugIn
			};
		}

		/// <summary>
		/// Stores the passed array itself, without copying it.
		/// </summary>
		public PlugInCreateDependingAttribute(params Type[] dependingPlugIns)
		{
			_dependingPlugIns = dependingPlugIns;
		}
	}
}
