using Syncfusion.ListView.XForms;

namespace TalriTra.Controls
{
    /// <summary>
    /// The list of stores or batches in the pick popups.
    /// </summary>
    public class SearchableSuggestionList : SfListView
    {
    }
}
