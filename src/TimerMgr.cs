/// <summary>
/// Empty type: its parameterless constructor does nothing and it holds no state.
/// </summary>
public class TimerMgr
{
    public TimerMgr()
    {

    }
}
