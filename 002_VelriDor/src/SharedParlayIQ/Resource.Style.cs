/*
 * Declares a nested Style class under Resource that outside code cannot instantiate.
 */
namespace SharedParlayIQ {
	public partial class Resource {
		public partial class Style {
			/// <summary>
			/// Private, so only code inside Style can create instances.
			/// </summary>
			private Style ()
			{
			}
		}
	}
}
