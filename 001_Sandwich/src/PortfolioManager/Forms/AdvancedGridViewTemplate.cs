/*
 * Grid column layout templates live as one JSON string, read once from an embedded resource into a
 * static field. AddOrUpdateTemplate deserializes that string, edits the list, sorts it and
 * serializes it back into the field. GetTemplate deserializes the current string, so it sees
 * earlier updates.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms;

public partial class AdvancedGridViewTemplate
{
    private static string _templatesJson = new StreamReader(typeof(AdvancedGridViewTemplate).Assembly.GetManifestResourceStream("Sandwich.Resources.GridTemplates.json")).ReadToEnd();

    public string TemplateName { get; set; }

    public string TemplateDescription { get; set; }

    public string DataGridName { get; set; }

    public List<DisplayColumn> DisplayColumns { get; set; }

    public override string ToString()
    {
        return TemplateName ?? "";
    }

    internal static void AddOrUpdateTemplate(AdvancedGridViewTemplate template)
    {
        var allTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(_templatesJson);
        allTemplates ??= new List<AdvancedGridViewTemplate>();
        // Templates match on name plus grid; a match keeps its description and only takes the new
        // columns. SingleOrDefault throws if two stored templates share both values.
        var existingTemplate = allTemplates.SingleOrDefault(x => x.TemplateName == template.TemplateName && x.DataGridName == template.DataGridName);
        if (existingTemplate != null)
            existingTemplate.DisplayColumns = template.DisplayColumns;
        else
            allTemplates.Add(template);

        foreach (var advancedGridViewTemplate in allTemplates)
        {
            // Columns are stored by ColumnIndex, e.g. indices 2, 0, 1 become 0, 1, 2.
            advancedGridViewTemplate.DisplayColumns = advancedGridViewTemplate.DisplayColumns.OrderBy(x => x.ColumnIndex).ToList();
        }

        allTemplates = allTemplates.OrderBy(x => x.DataGridName).ThenBy(x=> x.TemplateName).ToList();
        _templatesJson = JsonConvert.SerializeObject(allTemplates);

    }

    public static IEnumerable<AdvancedGridViewTemplate> GetTemplate(string dataGridViewName)
    {
        var allTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(_templatesJson);
        // A JSON text of "null" yields an empty list instead of null.
        return allTemplates == null ? new List<AdvancedGridViewTemplate>() : allTemplates.Where(x => x.DataGridName == dataGridViewName);
    }

    public static string Json => _templatesJson;
}
