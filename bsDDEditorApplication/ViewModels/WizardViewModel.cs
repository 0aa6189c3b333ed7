using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RaldaDor.bsDDEditorApplication.ViewModels
{
    /// <summary>
    /// The wizard's model: page 1 moves property sets of one bSDD class between the available and
    /// the added ones, page 2 selects the properties of the added ones.
    /// </summary>
    public class WizardViewModel
    {
        #region const and enum
        public enum Filter { Undefined, Pset, Qset };
        private const string k_quantity_set_prefix = "Qto_";
        #endregion

        #region property
        public string ClassName { get; private set; }

        public string ClassUri { get; private set; }

        /// <summary>
        /// The kind of property sets offered: Undefined offers all.
        /// </summary>
        public Filter PropertySetFilter { get; private set; }

        public ObservableCollection<PropertySetItem> PropertySets { get; private set; }

        public ObservableCollection<PropertySetItem> PropertySetsAdded { get; } = new ObservableCollection<PropertySetItem>();
        #endregion

        public WizardViewModel(string className, string classUri, Filter filter, IEnumerable<PropertySetItem> propertySets)
        {
            ClassName = className;
            ClassUri = classUri;
            PropertySetFilter = filter;
            PropertySets = new ObservableCollection<PropertySetItem>(propertySets.Where(s => filter == Filter.Undefined || KindOf(s.Name) == filter));
        }

        /// <summary>
        /// Property sets named Qto_... are quantity sets, all others property sets.
        /// </summary>
        public static Filter KindOf(string propertySetName)
        {
            return propertySetName.StartsWith(k_quantity_set_prefix) ? Filter.Qset : Filter.Pset;
        }

        public void AddPropertySet(PropertySetItem item)
        {
            if (PropertySets.Remove(item))
            {
                PropertySetsAdded.Add(item);
            }
        }

        public void RemovePropertySet(PropertySetItem item)
        {
            if (PropertySetsAdded.Remove(item))
            {
                PropertySets.Add(item);
            }
        }
    }

    public class PropertySetItem
    {
        public string Name { get; set; }

        public List<PropertyItem> Properties { get; set; }
    }

    public class PropertyItem
    {
        public string Name { get; set; }

        public string Definition { get; set; }

        public bool IsSelected { get; set; }
    }
}
