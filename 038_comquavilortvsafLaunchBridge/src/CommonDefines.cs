using System;

namespace com.quavilor.tv.safLaunchBridge
{
    /// <summary>
    /// Only Add Common Enum Defines which uses all class.
    /// </summary>
    public static class CommonDefines
    {
        #region [enum define] 그림자 딤 타입
        /// <summary>
        /// The values start at -1 for None and count up from 0. eDimTypeMax is one past the last
        /// real entry.
        /// </summary>
        public enum DimType
        {
            eDimTypeNone = -1,              //없음    
            eDimLoading = 0,                 //로딩 딤
            eDimPopup = 1,                  //팝업 딤
            eDimTypeMax
        };
        #endregion

        #region [enum define] MsgBox 타입
        /// <summary>
        /// 메세지 팝업 타입
        /// </summary>
        public enum MsgBoxType
        {
            /// <summary>
            /// These numeric values are explicit. Keep them stable if they are stored or sent
            /// elsewhere.
            /// </summary>
            eMsgBoxTypeNone = 0,                //없음
            eMsgBoxTypeAuthenticate = 1,        //인증번호 팝업
            eMsgBoxTypeCertificate = 2,         //휴대폰 인증번호 팝업
            eMsgBoxTypeUpdate = 3,              //업데이트 팝업
            eMsgBoxTypeLogin = 4,               //로그인 팝업
            eMsgBoxTypeTerminate = 5,           //앱종료 팝업
            eMsgBoxTypeGamepad = 6,             //게임패드 연결 및 페어링 팝업
            eMsgBoxTypeRemote = 7,              //리모컨 연결/해제 팝업
            /// <summary>
            /// This popup asks for adult verification when tuning from the TV Plus rail.
            /// </summary>
            eMsgBoxTypeTvplusTune = 8,          //TVPLUS RAIL에서 튠하는 경우 성인인증 팝업
            eMsgBoxTypeMax,
        }
        #endregion

        #region [enum define] Toast 팝업 타입
        /// <summary>
        /// eToastPopupTypeMax marks one past the last real toast type.
        /// </summary>
        public enum ToastPopupType
        {
            eToastPopupTypeNone = 0,                                    //없음 
            eToastPopupDeleteSuccess = 1,                               //항목 삭제 완료
            eToastPopupTypeMax
        };
        #endregion


        #region [enum define] 액션타입
        /// <summary>
        /// 액션타입
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// None is -1, so Tune is 0 and the later values follow in order. Inserting a member in
            /// the middle shifts every value after it.
            /// </summary>
            eActionTypeNone = -1,
            eActionTypeTune = 0,
            eActionTypeDetail,
            eActionTypeDeepLink,
            eActionTypeMax
        }
        #endregion
    }
}
