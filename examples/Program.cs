// Example: initialise the library against the stand-in knowledge base (stubs/umkb.json), convert an
// amount between two units given as texts, and look up a unit name.
using System;
using System.IO;
using NorvoTix;
using NorvoTix.Common.UnitsCalc;
using NorvoTix.Common.UnitsCalc.Models;
using UMKBCoreAPI.Api.Keys;

var keys = new MainKeys();
keys.Umkb.GetSemantic = keys.Umkb.GetName = keys.Umkb.GetValue = keys.Anj.SearchConceptList = "local";
var error = Config.Initialize(keys, null, Path.Combine(AppContext.BaseDirectory, "umkb.json"));
if (error != null)
{
    Console.WriteLine("Config.Initialize: " + error.Message);
    return 1;
}

var answer = await Converter.SimpleMisAsync(new RequestConvert { value = 2500, originalunit = "мг", targetunit = "г" });
Console.WriteLine($"{answer.originalvalue} {answer.originalunitshort} = {answer.targetvalue} {answer.targetunitshort} ({answer.alert.Code})");

var unit = NorvoTix.Common.Cache.GetUnit(250, "en");
Console.WriteLine($"unit 250: {unit.value} ({unit.valueshort})");
return 0;
