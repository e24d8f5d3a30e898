// クリップボードの実装 (UniClipboard が使う)
public interface IBoard
{
	void SetText(string str);
	string GetText();
}
