/*
 * Filters the text of a UIInput on the same object through a string-to-string handler: on submit,
 * the input's current text is passed to the handler and the returned string replaces it.
 * Initialize installs either the caller's handler or the default one, and subscribes to onSubmit.
 * Start fills in the default handler only when Initialize has not already set one, so Initialize
 * may run before or after Start.
 */
using UnityEngine;

namespace Sollavo.Lib.UI {
	public class UIInputChecker : MonoBehaviour
	{
		public UIInput UIInput;

#region Delegate
		public delegate string OnInputChangedDelegate (string input);

		/// <summary>
		/// Handler whose return value replaces UIInput.text. It stays null until Start or
		/// Initialize assigns it.
		/// </summary>
		private OnInputChangedDelegate _OnInputChanged;
#endregion // Delegate

		// Use this for initialization
		void Start () {
			DebugTool.Log("Called Start");
			this.FindUIInput();

			if (this._OnInputChanged == null) {
				this._OnInputChanged = new OnInputChangedDelegate(OnInputChangedDefault);
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="onInputChanged">"入力処理"</param>
		public void Initialize(OnInputChangedDelegate onInputChanged = null)
		{
			if (onInputChanged == null) {
				this._OnInputChanged = new OnInputChangedDelegate(OnInputChangedDefault);
			} else {
				this._OnInputChanged = onInputChanged;
			}

			if (this.UIInput == null) {
				this.FindUIInput();
			}

			if (this.UIInput == null) {
				DebugTool.LogError("UIInput が見つかりません．ご確認をお願いします．");
				return;
			}

			// Submit handling depends on this subscription, because Start only looks up the input
			// and never subscribes.
			this.UIInput.onSubmit += OnSubmitDefault;
		}

		/// <summary>
		/// UIInput 検索処理
		/// </summary>
		private void FindUIInput()
		{
			this.UIInput = Util.GetComponent<UIInput>(gameObject);
		}

		/// <summary>
		/// OnInputChanged 呼出口
		/// </summary>
		private void OnInputChanged()
		{
			DebugTool.Log("OnInputChanged Start");
			if (this.UIInput == null) {
				DebugTool.LogError("UIInput が設定されていません．ご確認をお願いします．");
				return;
			}

			if (this._OnInputChanged == null) {
				DebugTool.LogError("処理が設定されていません．ご確認をお願いします．");
			}

			this.UIInput.text = this._OnInputChanged(this.UIInput.text);
			DebugTool.Log("OnInputChanged End");
		}

		/// <summary>
		/// OnInputChanged 初期処理
		/// </summary>
		private string OnInputChangedDefault(string input)
		{
			DebugTool.Log("OnInputChangedDefault Called");
			// Reads UIInput.label.font, so the input needs a label assigned. The text, that font
			// and a full-width question mark are passed together to Util.RemoveInvalidCharacter.
			return Util.RemoveInvalidCharacter(input, this.UIInput.label.font, "？");
		}

		private void OnSubmitDefault(string input)
		{
			DebugTool.Log("OnSubmitDefault Called");
			if (this.UIInput == null) {
				DebugTool.LogError("UIInput が設定されていません．ご確認をお願いします．");
				return;
			}

			if (this._OnInputChanged == null) {
				DebugTool.LogError("処理が設定されていません．ご確認をお願いします．");
			}

			// The submitted argument is ignored; the handler always works on the input's current
			// text.
			this.UIInput.text = this._OnInputChanged(this.UIInput.text);
		}
	}
}
