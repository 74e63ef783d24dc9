/*
 * Connects a KNmCamoi to the port given as the first argument, logs in, then calls each operation
 * in turn and prints what comes back, ending with Dispose. The login comes first because the
 * AppServerService in this program rejects any other call from a session that has not logged in.
 * Show turns the nested object arrays in results into readable text.
 */
using System;
using System.Linq;
using KNmCamoiBD;

// Runs each call of KNmCamoi once against the application server at localhost and the port given.
public static class Example
{
    /// <summary>
    /// Renders arrays recursively in braces and everything else through Convert.ToString, so a null
    /// prints as an empty string and new object[] { "2024", 7 } prints as {2024, 7}, with strings
    /// unquoted.
    /// </summary>
    static string Show(object value)
    {
        var array = value as object[];
        return array == null ? Convert.ToString(value) : "{" + string.Join(", ", array.Select(Show)) + "}";
    }

    public static void Main(string[] args)
    {
        var camoi = new KNmCamoi();
        // The port comes from args[0] as text, so running with no argument throws
        // IndexOutOfRangeException here.
        camoi.Set_Appserver("localhost", args[0]);
        // owner and parameters are typed object because the provider calls take them by ref and
        // may replace them, and owner is passed again to later calls.
        object dataOut, owner = "owner", parameters = new object[] { "2024", 7 };
        string error;
        int code = camoi.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + code + " " + Show(dataOut) + " '" + error + "'");

        int recsOut, errorCount;
        // After this call parameters may no longer hold the array sent, since the tests see it
        // come back as an empty string.
        object records = camoi.AS_GetRecords("Clientes", -1, out recsOut, 0, "SELECT * FROM CLIENTES WHERE ANO = :ANO AND MES = :MES", ref parameters, ref owner);
        Console.WriteLine("AS_GetRecords: " + Show(records) + " RecsOut=" + recsOut);
        object applied = camoi.AS_ApplyUpdates("Clientes", "ana;42", 0, out errorCount, ref owner);
        Console.WriteLine("AS_ApplyUpdates: " + Show(applied) + " ErrorCount=" + errorCount);
        Console.WriteLine("AS_DataRequest: " + Show(camoi.AS_DataRequest("Clientes", new object[] { "key", 1 })));
        Console.WriteLine("AS_GetProviderNames: " + Show(camoi.AS_GetProviderNames()));
        Console.WriteLine("AS_GetParams: " + Show(camoi.AS_GetParams("Empleados", ref owner)));
        Console.WriteLine("AS_RowRequest: " + Show(camoi.AS_RowRequest("Empleados", "row 3", 1, ref owner)));
        // AS_Execute takes its parameters by ref, so they need a variable rather than a literal.
        object executeParams = "p1";
        camoi.AS_Execute("Empleados", "UPDATE EMPLEADOS SET ACTIVO = 1", ref executeParams, ref owner);
        Console.WriteLine("AS_Execute: sent");
        Console.WriteLine("Generic: " + camoi.Generic(new object[] { "a", "b", "c" }, out dataOut) + " " + Show(dataOut));
        Console.WriteLine("BuscarFechaServidor: " + camoi.BuscarFechaServidor());
        camoi.ActualizarSalidas("NM001");
        Console.WriteLine("ActualizarSalidas: sent");
        camoi.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "modo=1", "A", "ana", out dataOut);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Show(dataOut));
        Console.WriteLine("GenerarRMT: " + camoi.GenerarRMT(new object[] { "2024", "07" }));
        camoi.AsignaEmpresa(new object[] { "EMP01" });
        Console.WriteLine("AsignaEmpresa: sent");
        code = camoi.EjecutarSQL(new object[] { "DELETE FROM TEMPORAL" }, out dataOut, out error);
        Console.WriteLine("EjecutarSQL: " + code + " " + Show(dataOut) + " '" + error + "'");
        // Dispose comes last because the tests show that any call after it fails with a
        // COMException.
        camoi.Dispose();
        Console.WriteLine("Dispose: done");
    }
}
