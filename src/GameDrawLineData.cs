/// <summary>
/// State of the draw-line little game, reset by LittleGameSelectorUI before it starts.
/// </summary>
public class GameDrawLineData
{
	public static int Current_Big_Level;
	public static int Current_Big_Level_Count;
	public static int Wantlevel_id;
	public static int Current_Cup;
	public static int Current_Coin;
}
