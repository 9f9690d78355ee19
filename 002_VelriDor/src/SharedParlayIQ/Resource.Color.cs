/*
 * Declares the nested partial class Resource.Color with missing-doc warning CS1591 suppressed.
 */
#pragma warning disable 1591

namespace SharedParlayIQ {
    public partial class Resource {
        
        public partial class Color {
            
            /// <summary>
            /// Private, so only Color's own code can create instances.
            /// </summary>
            private Color() {
            }
        }
    }
}
#pragma warning restore 1591
