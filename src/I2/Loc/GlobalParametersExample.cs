/*
 * Supplies fixed values for the WINNER and NUM PLAYERS parameters, and null for any other name.
 */
namespace I2.Loc
{
	
	//--[ Example Global Parameters ]--------------------
	public class GlobalParametersExample : RegisterGlobalParameters
	{
		public override string GetParameterValue(string ParamName)
		{
			if (ParamName=="WINNER") return "Robin";
			if (ParamName=="NUM PLAYERS") return 5.ToString();
			return null;
		}
	}
	
}
