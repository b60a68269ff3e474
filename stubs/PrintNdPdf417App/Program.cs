// Stand-in for PrintNdPdf417App, the outside program that renders the 3-NDFL printed form (with
// its PDF417 barcode) from the return's XML and shows or prints it. That program cannot be had;
// this one renders nothing. It takes what MainWindowViewModel.ViewFile passes (the XML file,
// "/view" or "/print", "/output-encoding:<name>"), checks that the file is readable, well-formed
// XML and that the mode is known, says on stdout which form it would show or print, and exits 0.
// Otherwise it exits 1 with two lines on stderr, the second being the message the program shows.
// It reads no stdin.
using System.Text;
using System.Xml;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var encodingArg = args.FirstOrDefault(a => a.StartsWith("/output-encoding:"));
if (encodingArg != null)
{
    Console.OutputEncoding = Encoding.GetEncoding(encodingArg["/output-encoding:".Length..]);
}

string? file = args.Length > 0 ? args[0] : null;
string? mode = args.Length > 1 ? args[1] : null;
if (mode != "/view" && mode != "/print")
{
    return Fail("Не указан режим работы программы просмотра: /view или /print");
}
if (file == null || !File.Exists(file))
{
    return Fail("Отсутствует файл данных или доступ к нему " + file);
}

string root;
try
{
    // The return's XML is in windows-1251, as its declaration says; the reader follows it.
    using var reader = XmlReader.Create(file);
    reader.MoveToContent();
    root = reader.Name;
    while (reader.Read()) { }
}
catch (Exception ex) when (ex is XmlException or IOException or UnauthorizedAccessException or ArgumentException)
{
    return Fail("Файл данных " + file + " не является правильным XML: " + ex.Message);
}

Console.WriteLine((mode == "/view" ? "Показ" : "Печать") + " печатной формы из файла " + file + " (корневой элемент " + root + ")");
return 0;

static int Fail(string message)
{
    Console.Error.WriteLine("PrintNdPdf417App: ошибка");
    Console.Error.WriteLine(message);
    return 1;
}
