/*
 * Declares the hook and redirect controls of a mouse handle, plus two enums: numeric service
 * command codes and the states of a mouse control exchange between hosts.
 */
using WinForms = System.Windows.Forms;

using Serilog;

namespace ShareMouseUtility
{
    public interface IMouseHandle
    {
        public void UnHook();
        public void EnableRedirect();
        public void DisableRedirect();
        public void SetHook();
        public void Closing();
    }

    public enum ServiceCommand
    {
        /// <summary>
        /// Numbering starts at 128 and each later member adds one, so StartReceiveKMEventWinLogon
        /// is 134.
        /// </summary>
        MouseControl = 128,
        SlaveControl,
        Test,
        StartProcess,
        StopProcess,
        StartMouseAndKeyeventOnSystem,
        StartReceiveKMEventWinLogon,
    };

    public enum TCPMouseState
    {
        /// <summary>
        /// Numbering starts at 1, so Non is 8 and KeyboardOk is 9.
        /// </summary>
        Control = 1,				//コントロール実行中
        UnderControl,				//別ホストによるコントロールを受けている
        AskState,					//コントロール状態を聞く
        RequestServerControl,		//相手側へコントロールの要求
        RequestServerControlDone,	//サーバ側へのコントロール要求に成功
        RequestServerUnderControl,	//上記の取り消し
        RequestServerUnderControlDone,	//上記の取り消しに成功
        Non,						//不明
        KeyboardOk,
    };
}
