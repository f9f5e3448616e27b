/*
 * Writes a full memory dump of the current process, opens it with ClrMD, and reports which types
 * use the most heap and which types refer to their instances. AnalyzeHeap runs the steps in order:
 * capture the dump, group every valid object by type name in GetTopTypes, walk the whole heap
 * again in FindReferences to find references into the chosen objects, format the result with
 * GetTopTypesAndReferencesString, then delete the dump. Both heap walks read the same loaded dump,
 * so the DataTarget stays open until formatting is done. The logger sits in a static field that
 * the constructor sets, and only the cleanup step uses it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Diagnostics.NETCore.Client;
using Microsoft.Diagnostics.Runtime;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.FilePathService;

namespace MITEVEX.Engine.PC;

public class HeapAnalyzer
{
    /// <summary>
    /// The path is read once, when the type is first used, and LoadDump and CleanupDumpFile both
    /// use this value.
    /// </summary>
    private static string _dumpFilePath = FilePathService.GetDumpFilePath();
    private static ILogger _logger;

    public HeapAnalyzer(ILogger logger)
    {
        _logger = logger;
    }

    public static async Task AnalyzeHeap(StringBuilder sb)
    {
        await CaptureHeapDump();

        var currentProcessId = Process.GetCurrentProcess().Id;
        // The DataTarget is disposed at the end of this block, before CleanupDumpFile below tries
        // to delete the file.
        using (var dataTarget = DataTarget.LoadDump(_dumpFilePath))
        {
            // Only the first CLR runtime found in the dump is analysed.
            var heap = dataTarget.ClrVersions[0].CreateRuntime().Heap;

            // Get the top 10 types in the heap by total size
            var topTypes = GetTopTypes(heap, sb);

            // Get all objects of the top types
            var allObjects = topTypes.SelectMany(t => t.Objects).ToList();

            // Find the objects that reference the top types
            var references = FindReferences(heap, allObjects);

            var tabularString = GetTopTypesAndReferencesString(topTypes, references);
            sb.AppendLine(tabularString);
        }

        await CleanupDumpFile();
    }

    private static async Task CaptureHeapDump()
    {
        var client = new DiagnosticsClient(Process.GetCurrentProcess().Id);
        // The false argument is logDumpGeneration, so the runtime does not log while it writes the
        // dump.
        await client.WriteDumpAsync(DumpType.Full, FilePathService.GetDumpFilePath(), false, CancellationToken.None);
    }

    /// <summary>
    /// Gets a dump by starting the dotnet-dump tool for the given process id and waiting for it to
    /// exit. Its output is redirected but never read. A null path is passed as an empty argument.
    /// </summary>
    public static async Task WriteDumpAsync(string dumpFilePath, int processId)
    {
        var startInfo = new ProcessStartInfo
        {
            FileName = "dotnet-dump",
            ArgumentList = { "collect", "-p", processId.ToString(), "--type", "Full", "-o", dumpFilePath ?? string.Empty },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden
        };

        using (Process process = new Process {StartInfo = startInfo})
        {
            process.Start();
            await process.WaitForExitAsync();
        }
    }

    /// <summary>
    /// Deletes the dump if it exists. A failure is logged, not rethrown, so a locked file does not
    /// fail the whole analysis.
    /// </summary>
    private static async Task CleanupDumpFile()
    {
        try
        {
            if (File.Exists(_dumpFilePath))
            {
                File.Delete(_dumpFilePath);
            }
        }
        catch (Exception ex)
        {
            await _logger.Error(ex.Message, nameof(CleanupDumpFile));
        }
    }

    /// <summary>
    /// Totals count and byte size per type name over every valid object, for example three strings
    /// of 100, 200 and 300 bytes give Count 3 and TotalSize 600. It writes the whole-heap MB total
    /// and the top-N MB total to sb, where MB is bytes / 1,048,576. If there are fewer than topN
    /// types, all of them are returned.
    /// </summary>
    private static List<TypeInfo> GetTopTypes(ClrHeap heap, StringBuilder sb, int topN = 10)
    {
        var typeDictionary = new Dictionary<string, TypeInfo>();

        foreach (var obj in heap.EnumerateObjects())
        {
            if (obj.IsValid)
            {
                string typeName = obj.Type.Name;
                ulong size = obj.Size;

                if (!typeDictionary.TryGetValue(typeName, out var typeInfo))
                {
                    typeInfo = new TypeInfo
                    {
                        TypeName = typeName,
                        Objects = new List<ClrObject>()
                    };
                    typeDictionary[typeName] = typeInfo;
                }

                typeInfo.Count++;
                typeInfo.TotalSize += size;
                typeInfo.Objects.Add(obj);
            }
        }

        // Calculate total size of all objects in the heap
        var totalSizeAllObjects = typeDictionary.Values.Sum(v => v.TotalSize / 1024.0 / 1024.0);
        sb.AppendLine($"Total Size of all objects in Heap: {totalSizeAllObjects:F2} MB.");

        // Return the top N types by total size
        var topTypes = typeDictionary.Values
            .OrderByDescending(t => t.TotalSize)
            .Take(topN)
            .ToList();

        // Calculate total size of top N objects in the heap
        var totalSizeTopNObjects = topTypes.Sum(v => v.TotalSize / 1024.0 / 1024.0);
        sb.AppendLine($"Total Size of top {topN} objects in Heap: {totalSizeTopNObjects:F2} MB.");

        return topTypes;
    }

    // Method to find references for specific objects
    public static Dictionary<ulong, List<ClrObject>> FindReferences(ClrHeap heap, List<ClrObject> targetObjects)
    {
        var referenceMap = new Dictionary<ulong, List<ClrObject>>();

        // A HashSet gives a constant-time address check for each of the many references in the
        // full heap walk.
        var targetObjectAddresses = new HashSet<ulong>(targetObjects.Select(t => t.Address));

        foreach (var currentObject in heap.EnumerateObjects())
        {
            foreach (var reference in currentObject.EnumerateReferences())
            {
                if (targetObjectAddresses.Contains(reference))
                {
                    if (!referenceMap.TryGetValue(reference, out var referencingObjects))
                    {
                        referencingObjects = new List<ClrObject>();
                        referenceMap[reference] = referencingObjects;
                    }
                    referencingObjects.Add(currentObject);
                }
            }
        }

        return referenceMap;
    }

    /// <summary>
    /// For each top type, groups the referrers of all its instances by the referrer's type name and
    /// prints up to 10 of those types, highest Count first. A type whose instances have no
    /// referrers prints only its summary line.
    /// </summary>
    public static string GetTopTypesAndReferencesString(List<TypeInfo> topTypes,
        Dictionary<ulong, List<ClrObject>> references)
    {
        var sb = new StringBuilder();

        sb.AppendLine();
        sb.AppendLine("Top 10 objects in Heap by Total Size (MB): ");
        sb.AppendLine();

        foreach (var type in topTypes)
        {
            // This map is rebuilt for each top type, so referrer counts never carry over from one
            // top type to the next.
            var referencesTop10 = new Dictionary<string, TypeInfo>();

            sb.AppendLine(
                $"Type: {type.TypeName}, Count: {type.Count}, Total Size: {type.TotalSize / 1024.0 / 1024.0:F2} MB, Referenced by: ");

            foreach (var obj in type.Objects)
            {
                if (references.TryGetValue(obj.Address, out var referencingObjects))
                {
                    foreach (var item in referencingObjects)
                    {
                        string typeName = item.Type.Name;
                        ulong size = item.Size;

                        if (!referencesTop10.TryGetValue(typeName, out var typeInfo))
                        {
                            typeInfo = new TypeInfo
                            {
                                TypeName = typeName,
                                Objects = new List<ClrObject>()
                            };
                            referencesTop10[typeName] = typeInfo;
                        }

                        // Count is the number of references from this referrer type, not the
                        // number of distinct referrer objects. TotalSize and Objects are filled
                        // in, but only Count is printed below.
                        typeInfo.Count++;
                        typeInfo.TotalSize += size;
                        typeInfo.Objects.Add(obj);
                    }
                }
            }

            foreach (var item in referencesTop10.Values.OrderByDescending(t => t.Count).Take(10))
            {
                sb.AppendLine($"    - Object of type {item.TypeName} (Count: {item.Count}) ");
            }

            sb.AppendLine();
        }

        return sb.ToString();
    }
}
