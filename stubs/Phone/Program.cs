// The start: launches the MainLauncher activity on the stand-in phone, then runs one Phone call a line from stdin.
using System.Reflection;
using Android.App;

Phone.Launch(typeof(UniversalApp.Android.Resource).Assembly.GetTypes()
    .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
Console.WriteLine(Phone.Text());
while (Console.ReadLine() is { } line)
{
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1] : null;
    try
    {
        var call = typeof(Phone).GetMethod(words[0]) ?? throw new MissingMethodException("Phone", words[0]);
        var parameters = call.GetParameters();
        var arguments = parameters.Length == 1 && parameters[0].ParameterType == typeof(string)
            ? [rest!]
            : (rest?.Split(' ') ?? []).Select((word, i) => Convert.ChangeType(word, parameters[i].ParameterType)).ToArray();
        if (call.Invoke(null, arguments) is { } result)
            Console.WriteLine(result);
    }
    catch (Exception e)
    {
        Console.WriteLine("failed: " + (e.InnerException ?? e).Message);
    }
    if (Phone.Page != null)
        Console.WriteLine("open page: " + Phone.Page);
}
