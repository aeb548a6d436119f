using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.JavaScript;
using System.Threading.Tasks;

/// <summary>
/// The start: loads the page binding, then runs the static code of every class of the app, as
/// Script# did when its script loaded, so that the classes register themselves.
/// </summary>
public static class Program
{
    public static async Task Main()
    {
        await JSHost.ImportAsync(System.Html.Page.Module, "/binding.js");
        foreach (var type in typeof(Program).Assembly.GetTypes())
            if (!type.IsGenericTypeDefinition)
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
    }
}
