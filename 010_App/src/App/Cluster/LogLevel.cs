namespace App.Cluster {

/// <summary>
/// ログの種類です。
/// </summary>
internal enum LogLevel
{
	/// <summary>
	/// デバッグ用のログです。
	/// </summary>
	Debug,

	/// <summary>
	/// エラーのログです。
	/// </summary>
	Error,

	/// <summary>
	/// 処理の続行が不可能なエラーのログです。
	/// </summary>
	Fatal,

	/// <summary>
	/// 情報メッセージのログです。
	/// </summary>
	Info,

	/// <summary>
	/// 警告メッセージのログです。
	/// </summary>
	Warning,

	/// <summary>
	/// 冗長なログです。
	/// </summary>
	Verbose
}
}
