using System.Collections.Generic;

/// <summary>
/// Messages for the news ticker: queued messages first, then the notices in turn.
/// </summary>
public class GCMMessageManager
{
	public static readonly GCMMessageManager instance = new GCMMessageManager();

	private Queue<string> messages = new Queue<string>();
	private int noticeIndex = 0;

	public void Init()
	{
		messages.Clear();
		noticeIndex = 0;
	}

	public void AddMessage(string message)
	{
		messages.Enqueue(message);
	}

	public string GetMessage()
	{
		if (messages.Count > 0)
			return messages.Dequeue();

		List<noticeInfo> list = USER.Notice.list;
		if (list == null || list.Count == 0)
			return string.Empty;

		noticeIndex %= list.Count;
		return list[noticeIndex++].notice;
	}
}
