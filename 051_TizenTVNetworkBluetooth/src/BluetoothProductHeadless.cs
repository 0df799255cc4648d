using System;
using System.ComponentModel;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    ///  Headless- This class is used to perform various operation such as  Add, Delete & Get Mobile Device info Headless DB used to communicate between 2 CEC devices(Mobile & TV) 
    /// </summary>
    public class BluetoothProductHeadless
    {
        /// <summary>
        /// Method to Open Mobile Headless DB.
        /// </summary>
        /// <param name="sdb">SQLITE3 Database in which Mobile Device Info need to be stored. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while opening Database</exception>
        /// <since_tizen> 6.0 </since_tizen>
        public static void BtHeadlessOpenDB(ref IntPtr sdb)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The native call runs only after the adapter is confirmed on. It may write a new
                // database handle back into the caller's variable, which is why the parameter is
                // passed by ref.
                int ret = Interop.Bluetooth.BtHeadlessOpenDB(ref sdb);
                // Any code other than None counts as failure. Success never logs.
                if (ret != (int)BluetoothError.None)
                {
                    // The message is logged before the throw so the native code still reaches the
                    // log even if a caller catches and hides the exception. Casting to
                    // BluetoothError prints the enum member's name, or the bare number when no
                    // member matches.
                    Log.Error("BTCSAPI", "Failed to Open Mobile Headless DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // When the adapter is off, the native layer is never reached and sdb keeps
                // whatever the caller passed in. Callers see NotEnabled, not a database error.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Close Mobile Headless DB.
        /// </summary>
        /// <param name="sdb">SQLITE3 Database in which Mobile Device Info Stored. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while closing Database</exception>
        /// <since_tizen> 6.0 </since_tizen>
        public static void BtHeadlessCloseDB(ref IntPtr sdb)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The handle goes by ref so the native close can update the caller's variable.
                // Callers should not reuse the old value after this returns.
                int ret = Interop.Bluetooth.BtHeadlessCloseDB(ref sdb);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so a failed close stays visible even if the caller
                    // catches the exception.
                    Log.Error("BTCSAPI", "Failed to Close Mobile Headless DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the database is not closed. A caller that opened it while
                // the adapter was on still holds a live handle.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to add the BD address of Device in DB.
        /// </summary>
        /// <param name="db">SQLITE3 Database in which Device Info need to be stored. </param>
        /// <param name="remote_address">Remote BD address of Device. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while adding in DB</exception>
        /// <since_tizen> 6.0 </since_tizen>
        public static void BtAddHeadlessMobileInDB(IntPtr db, string remote_address)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // db must be a handle obtained from BtHeadlessOpenDB. remote_address is handed to
                // native code unchanged, with no format or null check here.
                int ret = Interop.Bluetooth.BtAddHeadlessMobileInDB(db, remote_address);
                if (ret != (int)BluetoothError.None)
                {
                    // Same log-then-throw order as the other wrappers, so every failure path
                    // leaves a log entry.
                    Log.Error("BTCSAPI", "Failed to BtAddHeadlessMobileInDB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // The NotEnabled check comes first, so no database write is tried while the
                // adapter is off.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// Method to add the BD address & Device Type of Mobile in DB.
        /// </summary>
        /// <param name="db">SQLITE3 Database in which Device Info need to be stored. </param>
        /// <param name="remote_address">Remote BD address of Device. </param>
        /// <param name="dev_type">Remote Device Type of Device, 1 for Mobile Device & 0 for TV Device. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while adding in DB</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtAddHeadlessDeviceInDB(IntPtr db, string remote_address, string dev_type)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // dev_type is sent as a string exactly as given. Per the parameter text, "1" marks
                // a mobile device and "0" marks a TV device, but nothing here enforces either
                // value.
                int ret = Interop.Bluetooth.BtAddHeadlessDeviceInDB(db, remote_address, dev_type);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw, keeping the native code in the log.
                    Log.Error("BTCSAPI", "Failed to BtAddHeadlessDeviceInDB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the row is not added and NotEnabled is raised instead.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to add the BD address & Device Type of Mobile in DB with Permission Flag.
        /// </summary>
        /// <param name="sdb">SQLITE3 Database in which Device Info need to be stored. </param>
        /// <param name="remoteAddress">Remote BD address of Device. </param>
        /// <param name="devType">Remote Device Type of Device, 1 for Mobile Device & 0 for TV Device. </param>
        /// <param name="bPermission">Permission Flag, true = BT_ADAPTER_HEADLESS_PERMIT & false = BT_ADAPTER_HEADLESS_ENFORCE</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while adding in DB</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtAddHeadlessDeviceWithPermissionInDB(IntPtr sdb, string remoteAddress, string devType, bool bPermission)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // bPermission is marshalled as a bool. Per the documentation, true selects the
                // permit mode and false the enforce mode.
                int ret = Interop.Bluetooth.BtAddHeadlessDeviceWithPermissionInDB(sdb, remoteAddress, devType, bPermission);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the failure stays visible whatever the caller
                    // does with the exception.
                    Log.Error("BTCSAPI", "Failed to Add the BD address & Device Type of Mobile in DB with Permission Flag, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // No write happens while the adapter is off.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Update the BD address & Device Type of Mobile in DB with Permission Flag.
        /// </summary>
        /// <param name="sdb">SQLITE3 Database in which Device Info need to be stored. </param>
        /// <param name="remoteAddress">Remote BD address of Device. </param>
        /// <param name="devType">Remote Device Type of Device, 1 for Mobile Device & 0 for TV Device. </param>
        /// <param name="bPermission">Permission Flag, true = BT_ADAPTER_HEADLESS_PERMIT & false = BT_ADAPTER_HEADLESS_ENFORCE.</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while updating in DB</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtUpdateHeadlessDevicePermissionInDB(IntPtr sdb, string remoteAddress, string devType, bool bPermission)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This updates an existing entry. Whether a missing address is an error is decided
                // natively, and any such error comes back through ret.
                int ret = Interop.Bluetooth.BtUpdateHeadlessDevicePermissionInDB(sdb, remoteAddress, devType, bPermission);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the native code is kept.
                    Log.Error("BTCSAPI", "Failed to Update the BD address & Device Type of Mobile in DB with Permission Flag, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the stored permission stays unchanged.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Delete the BD address of Mobile in DB.
        /// </summary>
        /// <param name="db">SQLITE3 Database in which Device Info need to be stored. </param>
        /// <param name="remoteAddress">Remote BD address of Device. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while deleting in DB</exception>
        /// <since_tizen> 6.0 </since_tizen>
        public static void BtDeleteHeadlessMobileInDB(IntPtr db, string remoteAddress)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Only the entry for remoteAddress is targeted. The other entries are left for
                // BtDeleteAllHeadlessMobileInDB.
                int ret = Interop.Bluetooth.BtDeleteHeadlessMobileInDB(db, remoteAddress);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the native error code is recorded.
                    Log.Error("BTCSAPI", "Failed to Delete the BD address of Mobile in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off nothing is deleted.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Get the BD address & Dev Type of All Device Present in DB.
        /// </summary>
        /// <param name="sdb1">SQLITE3 Database from which Device Info need to be Get. </param>
        /// <param name="addressList">all address list of device present in db, including BD address & Dev Type. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured getting all the BD address of Device Present in DB</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtGetAllHeadlessDeviceInDBByAddress(IntPtr sdb1, ref IntPtr addressList)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // addressList receives an unmanaged pointer written by native code. This wrapper
                // does not read or release it; the caller interprets it.
                int ret = Interop.Bluetooth.BtGetAllHeadlessDeviceInDBByAddress(sdb1, ref addressList);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw. On failure addressList may still hold the caller's
                    // original value.
                    Log.Error("BTCSAPI", "Failed to Get the BD address of Device Present in DB By Address, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the query is skipped and addressList is returned untouched.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Get the BD address of Mobile Present in DB.
        /// </summary>
        /// <param name="db">SQLITE3 Database from which Mobile Device Info need to be Get. </param>
        /// <param name="devList">all devList present from db, including BD address & Dev Type. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured getting all the BD address of Mobile Present in DB</exception>
        /// <since_tizen> 6.0 </since_tizen>
        public static void BtGetAllHeadlessMobileInDB(IntPtr db, ref IntPtr devList)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // devList receives a native pointer by ref. Its layout and lifetime are the
                // caller's concern.
                int ret = Interop.Bluetooth.BtGetAllHeadlessMobileInDB(db, ref devList);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the native error is kept.
                    Log.Error("BTCSAPI", "Failed to Get the BD address of Mobile Present in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off devList keeps its incoming value.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Get the BD address and Dev type of Mobile in Present in DB.
        /// </summary>
        /// <param name="db">SQLITE3 Database from which Mobile Device Info need to be Get. </param>
        /// <param name="devList">Mobile device list present from db, including BD address & Dev Type. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while getting the BD address and Dev type of Mobile in Present in DB</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtGetAllHeadlessDeviceInDB(IntPtr db, ref IntPtr devList)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Same contract as BtGetAllHeadlessMobileInDB: devList is written through ref and
                // is only meaningful when no exception is thrown.
                int ret = Interop.Bluetooth.BtGetAllHeadlessDeviceInDB(db, ref devList);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the native error is kept.
                    Log.Error("BTCSAPI", "Failed to Get the BD address and Dev type of Mobile in Present in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the query is skipped.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Delete the All BD address of Mobile in DB.
        /// </summary>
        /// <param name="db">SQLITE3 Database in which Device Info need to be stored. </param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while deleting in DB</exception>
        /// <since_tizen> 6.0 </since_tizen>
        public static void BtDeleteAllHeadlessMobileInDB(IntPtr db)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This clears every stored entry in one native call, with no per-address loop on
                // the managed side.
                int ret = Interop.Bluetooth.BtDeleteAllHeadlessMobileInDB(db);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw. After a failure the table's state is whatever the
                    // native side left.
                    Log.Error("BTCSAPI", "Failed to Delete the All BD address of Mobile in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off nothing is cleared.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Frees headless dev info structures allocated previously.
        /// </summary>
        /// <param name="device_info">headless dev info to be freed</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while free headless dev info structures allocated previously</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtFreeHeadlessDeviceInfo(ref bt_adapter_headless_dev_info_s device_info)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The structure goes by ref so native code can release what it points to and
                // update the fields in the caller's copy.
                int ret = Interop.Bluetooth.BtFreeHeadlessDeviceInfo(ref device_info);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so a failed release still appears in the log.
                    Log.Error("BTCSAPI", "Failed to Frees headless dev info structures allocated previously, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // Even releasing memory is refused while the adapter is off. Structures obtained
                // earlier remain allocated until a later call succeeds.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Set Headless Scan Mode.
        /// </summary>
        /// <param name="llr_scan">Mode of LLR Scan</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while Setting Headless Scan Mode</exception>
        [Obsolete("'BtSetHeadlessScanControl' is deprecated, since 6.6.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSetHeadlessScanControl(bool llr_scan)
        {
            /*Check if Bluetooth is enabled or not*/
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // llr_scan is marshalled as a bool, with true or false chosen by the caller. This
                // member is hidden from editor completion and marked obsolete, but it still calls
                // native code.
                int ret = Interop.Bluetooth.BtSetHeadlessScanControl(llr_scan);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the native error is kept.
                    Log.Error("BTCSAPI", "Failed to Set Headless Scan Mode., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the scan mode is not changed.
                BluetoothErrorFactory.ThrowBluetoothException((int)Bluetooth.BluetoothError.NotEnabled);
            }
        }

    }
}
