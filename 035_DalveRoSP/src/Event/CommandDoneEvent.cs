using DalveRo.Library.X;

namespace DalveRo.SP.Event
{
	/// <summary>
	/// ノードリストでのコマンド実行正常完了。
	/// </summary>
	internal sealed class CommandDoneEvent
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="actionKey">アクションキー。</param>
		public CommandDoneEvent(int actionKey)
		{
			this.ActionKey = actionKey;
		}

		/// <summary>
		/// 新しいノードを取得する。
		/// アップロードなどの際に新しいノードが作られる場合に値が設定される。
		/// </summary>
		public IXNode NewNode
		{
			get;
			set;
		}

		/// <summary>
		/// アクションキーを取得する。
		/// </summary>
		public int ActionKey
		{
			get;
			private set;
		}

		/// <summary>
		/// 新しいノードの ID パスを取得する。
		/// </summary>
		public IXId NewNodeId
		{
			get
			{
				// Null when no node was created; otherwise the anchor id of the new node's id
				// path.
				return this.NewNode != null ? this.NewNode.CreateIdPath().AnchorId : null;
			}
		}

		/// <summary>
		/// リンク URL を取得する。
		/// </summary>
		public string NewNodeUrl
		{
			get;
			set;
		}
	}
}
