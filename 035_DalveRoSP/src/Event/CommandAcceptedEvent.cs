using DalveRo.SP.Command;

namespace DalveRo.SP.Event
{
	/// <summary>
	/// 実行コマンドの受理。
	/// </summary>
	internal sealed class CommandAcceptedEvent
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="srcEvent">実行コマンドの受付で使用された元イベント。</param>
		public CommandAcceptedEvent(CommandRequestedEvent srcEvent)
		{
			// The source event is kept so the publisher can check which request started the
			// command sequence.
			this.SourceEvent = srcEvent;
		}

		/// <summary>
		/// ソースを取得する。
		/// イベントの発行者が、受け付けを受けた時にどのようなイベントで実行シーケンスに入ったかを再度確認するために使われます。
		/// </summary>
		public CommandRequestedEvent SourceEvent
		{
			get;
			private set;
		}
	}
}
