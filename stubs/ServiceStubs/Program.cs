// Runs both stand-ins on this machine: BelreVan at http://127.0.0.1:PORT/BelreVan, MNB at
// http://127.0.0.1:PORT+1/arfolyamok.asmx. Arguments: PORT newsletter-file download-file update-text rates-file,
// the rates file holding lines "yyyy-MM-dd;currency;unit;rate".
using System.Globalization;
using ServiceStubs;

int port = int.Parse(args[0]);
new BelreVanStub(1, File.ReadAllText(args[1]), args[2], args[3]).Start(port);
new MnbStub(File.ReadAllLines(args[4]).Select(s => s.Split(';'))
    .Select(m => new Arfolyam(DateTime.Parse(m[0], CultureInfo.InvariantCulture), m[1], int.Parse(m[2]), decimal.Parse(m[3], CultureInfo.InvariantCulture))).ToList()).Start(port + 1);
Console.ReadLine();
