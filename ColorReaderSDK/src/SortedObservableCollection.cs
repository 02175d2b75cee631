using System.Collections;
using System.Collections.ObjectModel;

namespace ColorReaderSDK
{
    /// <summary>
    /// An ObservableCollection that inserts each item before the first item the comparer orders after it.
    /// </summary>
    class SortedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly IComparer _comparer;

        public SortedObservableCollection(IComparer comparer)
        {
            _comparer = comparer;
        }

        protected override void InsertItem(int index, T item)
        {
            index = 0;
            while (index < Count && _comparer.Compare(this[index], item) <= 0)
                index++;
            base.InsertItem(index, item);
        }
    }
}
