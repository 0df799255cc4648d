using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.DrmDecrypt
{
    namespace emeCDM
    {
        /// <summary>
        /// Status of a CDM operation.
        /// Note: Not all return values are valid for all calls.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Success.
            /// </summary>
            kSuccess = 0,

            /// <summary>
            /// The operation could not be performed until the
            /// application provides a Key System specific server
            /// certificate using the CDM::setServerCertificate()
            /// call.
            /// </summary>
            kNeedsDeviceCertificate = 1,

            /// <summary>
            /// The session ID specified is not an active session in the CDM. (svp-err-notfound)
            /// </summary>
            kSessionNotFound = 2,

            /// <summary>
            /// Decryption failed. (svp-err-internal-fail)
            /// </summary>
            kDecryptError = 3,

            /// <summary>
            /// No Key exists for decryption.
            /// </summary>
            kNoKey = 4,

            /// <summary>
            /// Type error.
            /// </summary>
            kTypeError = 5,

            /// <summary>
            /// Invalid access. (svp-err-internval-fail)
            /// </summary>
            kInvalidAccess = 5,

            /// <summary>
            /// Operation is not supported. (svp-err-invalidmeth)
            /// </summary>
            kNotSupported = 6,

            /// <summary>
            /// Invalid element or internal SSM state.
            /// </summary>
            kInvalidState = 7,

            /// <summary>
            /// Number of open session exceeds the limit. (svp-err-quotaexceeded)
            /// </summary>
            kQuotaExceeded = 8,

            /// <summary>
            /// Specified parameter is invalid. (svp-err-invalidparam)
            /// </summary>
            kInvalidHandle = 9,

            /// <summary>
            /// Out of range. (svp-err-internal-fail)
            /// </summary>
            kRangeError = 10,

            /// <summary>
            /// Supported. (svp-err-notsupported)
            /// </summary>
            kSupported = 11,

            /// <summary>
            /// Any value higher than kUnexpectedError represents an unexpected error.
            /// </summary>
            kUnexpectedError = 99999
        }

        /// <summary>
        /// A SessionType defines the lifetime and recoverability of
        /// the keys in the session.
        /// </summary>
        public enum SessionType
        {
            /// <summary>
            /// Keys are automatically removed when the CDM session is closed.
            /// Any MessageType is allowed since they are never persisted
            /// outside the CDM.
            /// </summary>
            kTemporary,

            /// <summary>
            /// Keys are persisted in the CDM which is able to recover the keys.
            /// Only kLicenseRequest can create such sessions.
            /// </summary>
            kPersistentLicense,

            /// <summary>
            /// kPersistentLicense should be used instead.
            /// </summary>
            kPersistent = kPersistentLicense,

            /// <summary>
            /// Keys are persisted by the application in a record outside the CDM.
            /// kLicenseRelease is the only valid MessageType for
            /// such session since all other times the CDM remembers.
            /// The application needs to provide a Session ID when creating
            /// a new PersistentUsageRecordSession, so the CDM configures the
            /// Usage Report with that ID.
            /// </summary>
            kPersistentUsageRecord
        }

        /// <summary>
        /// A MessageType defines the reason for a Key System specific license
        /// request message.
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// The first request to obtain key(s).
            /// </summary>
            kLicenseRequest,

            /// <summary>
            /// A subsequent request to renew an existing license before
            /// the previous keys expire.
            /// </summary>
            kLicenseRenewal,

            /// <summary>
            /// A license release request which allows a previously
            /// restricted license to be accessed on another device.
            /// </summary>
            kLicenseRelease,

            /// <summary>
            /// A request to individualize (lock to this device).
            /// </summary>
            kIndividualizationRequest,

            /// <summary>
            /// Private message type for not supported cases
            /// </summary>
            kLicenseAlreadyDone = 100
        }

        /// <summary>
        /// The following values define the valid InitData types,
        /// see https://w3c.github.io/encrypted-media/format-registry/initdata/index.
        /// </summary>
        public enum InitDataType
        {
            /// <summary>
            /// Initialization data follows the ISO BMFF ftyp schema.
            /// </summary>
            kCenc,

            /// <summary>
            /// Initialization data is JSON containing an array of key
            /// IDs in "kids" used to generate KeyMessage.
            /// https://w3c.github.io/encrypted-media/format-registry/initdata/keyids.html
            /// </summary>
            kKeyIds,

            /// <summary>
            /// Initialization data uses the WebM format details.
            /// </summary>
            kWebM
        }

        /// <summary>
        /// For KeyInformation::status, the following KeyStatus values are defined:
        /// </summary>
        public enum KeyStatus
        {
            /// <summary>
            /// Key usable for decryption in current state.
            /// </summary>
            kUsable,

            /// <summary>
            /// Key no longer usable for decryption.
            /// The associated time should provide greater clarification;
            /// if the time is 0, then the window has passed.
            /// </summary>
            kExpired,

            /// <summary>
            /// Key is not currently usable for decryption because of output
            /// restrictions.
            /// The associated time is not applicable.
            /// </summary>
            kOutputRestricted,

            /// <summary>
            /// kOutputRestricted should be used instead.
            /// </summary>
            kOutputNotAllowed = kOutputRestricted,

            /// <summary>
            /// The status of the Key is not yet known and is being determined.
            /// Hence, the application SHOULD NOT use the key yet.
            /// The associated time is not applicable.
            /// Upon determination of the status of the Key, CDM will send
            /// an event signalling a change in key status.
            /// </summary>
            kStatusPending,

            /// <summary>
            /// Key is not currently usable for decryption due to an error.
            /// The associated time is not applicable.
            /// </summary>
            kInternalError,

            /// <summary>
            /// Key has been released.
            /// The associated time is not applicable.
            /// </summary>
            kReleased
        }

        /// <summary>
        /// CDM Model
        /// </summary>
        public enum CDM_MODEL
        {
            /// <summary>
            /// Default model
            /// </summary>
            E_CDM_MODEL_DEFAULT,
            /// <summary>
            /// Local model
            /// </summary>
            E_CDM_MODEL_LOCAL,
            /// <summary>
            /// Remote model
            /// </summary>
            E_CDM_MODEL_REMOTE,
            /// <summary>
            /// Invalid model
            /// </summary>
            E_CDM_MODEL_INVALID
        }
    }
}
