/*
 * Request to convert a nullable value from originalunit to targetunit; lang defaults to "ru".
 */
namespace NorvoTix.Common.UnitsCalc.Models
{
    public class RequestConvert
    {
    	public string key { get; set; }
    	public string authkey { get; set; }
    	public double? value { get; set; }
    	public string originalunit { get; set; }
    	public string targetunit { get; set; }
    	public string lang { get; set; } = "ru";
    }
}
