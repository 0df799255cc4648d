using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public enum ServiceCode
    {
        Apps = 114,
        Store = 154,
        Auth = 178,
        Health = 232,
    }

    public enum ErrorCode
    {
        MissingRequiredHeader = 4001,   //필수 헤더 누락
        InvalidSAccessToken = 4011,     //UID가 유효하지 않음
        InvalidAToken = 4103,           //SERVICE토큰 재 요청 필요
        ATokenExpired = 4104,           //SERVICE토큰 만료

        InternalServerError = 5001,		//서버 내부 오류
        /// <summary>
        /// Shares the value 4011 with InvalidSAccessToken. A received 4011 compares equal to both
        /// names and cannot tell them apart.
        /// </summary>
        InvalidToken = 4011,			//유효하지 않은 Authorization Token
        InvalidClientID = 4012,			//유효하지 않은 Client ID
        InvalidCodeVerification = 4013, //유효하지 않은 Code Verification
        UnregisteredClientID = 4014,	//미등록 Client ID
        InvalidCode = 4015,				//유효하지 않은 Authorization Code
        InvalidURL = 4016,				//유효하지 않은 Redirect URL
    }

    public enum RequestResultType
    {
        NotUpdated = 0,
        UpToDate = NotUpdated,
        Updated = 1,
        Error = 99
    }

    public interface IHttpRequestResultListener
    {
        void OnRequestComplete(object userdata, RequestResultType resultType, HttpRequestResult result);
    }

    public enum RequestMethodType
    {
        GET = 0,
        POST = 1,
        DELETE = 2,
        PUT = 3,
        // The names callers use for GET.
        GET_METHOD = GET,
        METHOD_GET = GET,
        RequestGet = GET
    }
}
