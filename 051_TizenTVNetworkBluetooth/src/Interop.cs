internal static partial class Interop
{
    internal static partial class BluetoothProduct
    {
        /// <summary>
        /// Both privileges must pass the Cynara check in BluetoothProductAdapter's static
        /// constructor, or it throws MethodAccessException.
        /// </summary>
        public static readonly string CynaraPrivilegeAppRegistry = "http://tizen.org/privilege/internal/default/platform";
        public static readonly string CynaraPrivilegeHost = "http://tizen.org/privilege/bluetooth";
    }
}
