/// <summary>
/// One named event of a Timer: its start moment while it runs, its elapsed seconds once stopped.
/// </summary>
public class TimerData
{
	public string Name;
	public float Time;
}
