// Stands in for the GameAnalytics Unity SDK (GA, GA_API, GA_Design, GA_Quality, GA_Queue): an analytics
// service that is not here; each event it gets is printed to the console instead of being sent.
using System;
using System.Globalization;

public static class GA
{
	private static readonly GA_API s_API = new GA_API();

	public static GA_API API
	{
		get { return s_API; }
	}
}

public class GA_API
{
	private readonly GA_Design m_Design = new GA_Design();
	private readonly GA_Quality m_Quality = new GA_Quality();

	public GA_Design Design
	{
		get { return m_Design; }
	}

	public GA_Quality Quality
	{
		get { return m_Quality; }
	}
}

// design events: an event id, with or without a value
public class GA_Design
{
	public void NewEvent(string _EventName)
	{
		GA_Queue.Add("design " + _EventName);
	}

	public void NewEvent(string _EventName, float _Value)
	{
		GA_Queue.Add("design " + _EventName + " = " + _Value.ToString(CultureInfo.InvariantCulture));
	}
}

// quality events: an event id and a message (an exception's stack trace)
public class GA_Quality
{
	public void NewEvent(string _EventName, string _Message)
	{
		GA_Queue.Add("quality " + _EventName + ": " + _Message);
	}
}

// events wait here until submitted
public static class GA_Queue
{
	private static int s_Pending = 0;

	internal static void Add(string _Event)
	{
		s_Pending++;
		Console.WriteLine("[GA] " + _Event);
	}

	public static void ForceSubmit()
	{
		Console.WriteLine("[GA] submit " + s_Pending + " event(s)");
		s_Pending = 0;
	}
}
