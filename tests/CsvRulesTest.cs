/*
 * Writes a small CSV under a temporary resources folder and checks FileUtil.ParseCSVByFilePath. It
 * must skip the title row and blank rows, strip carriage returns, fill missing columns with empty
 * strings and drop extra ones. A missing file must give an empty list plus one ERROR log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CsvRulesTest
{
    [Fact]
    public void RowsSkipTitleAndBlankLinesDropCarriageReturnsAndFitTheHeader()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        string folder = Path.Combine(Path.GetTempPath(), "csv" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "Data"));
        File.WriteAllText(Path.Combine(folder, "Data", "t.csv"), "id,name,color\r\n1,a,E74C3C\r\n\r\n2\r\n  \r\n3,c,F39C12,x\r\n");
        EngineHost.ResourcesFolder = folder;
        // Routes engine logs into Play.Log so the ERROR count below can be taken.
        EngineHost.Log = Play.Log.Add;
        List<string> header = new List<string> { "id", "name", "color" };
        try
        {
            List<Dictionary<string, string>> rows = FileUtil.ParseCSVByFilePath("Data/t", header, ',');
            Assert.Equal(new[] { "1|a|E74C3C", "2||", "3|c|F39C12" }, rows.Select(r => string.Join("|", header.Select(h => r[h]))));
            Assert.Empty(FileUtil.ParseCSVByFilePath("Data/none", header, ','));
            Assert.Equal(1, Play.Count("ERROR"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
