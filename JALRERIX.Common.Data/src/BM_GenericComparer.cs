/*
 * Compares two objects by the value of one named public property, in ascending or descending
 * order, for sorting lists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JALRERIX.Common.Data
{
	/// <summary>
	/// Generic comparer class for use when implementing custom sorting on lists.
	/// </summary>
	/// <typeparam name="T">Any type you wish.</typeparam>
	public sealed class BM_GenericComparer<T>: global::System.Collections.Generic.IComparer<T>
{
	#region Private Members

	private string _propertyName;
	private BM_SortOrder _sortOrder;

	#endregion
 
	#region Constructors

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="propertyName">One of the property names of the encapsulating class or struct.</param>
	/// <param name="sortOrder">Sort order enum.</param>
	public BM_GenericComparer(string propertyName, BM_SortOrder sortOrder)
	{
		this._propertyName = propertyName;
		this._sortOrder = sortOrder;
	}    
	
	#endregion

	#region Public Properties

	/// <summary>
	/// One of the property names of the encapsulating class or struct.
	/// </summary>
	public string PropertyName
	{
		get 
		{
			return _propertyName;
		}
	}

	/// <summary>
	/// Sort Order enum.
	/// </summary>
	public BM_SortOrder SortOrder
	{
		get
		{ 
			return _sortOrder; 
		}
	}


	#endregion

	#region BM_GenericComparer<T> Members

	/// <summary>
	/// Compare method for use with the IComparer interface.
	/// </summary>
	/// <param name="x">First object to compare.</param>
	/// <param name="y">Second object to comper.</param>
	/// <returns>An integer indicating at runtime how they compare.</returns>
	public int Compare(T x, T y)
	{
		// The property is looked up by name on every call. It must exist and be public on T, and
		// both values must be non-null and implement IComparable, or the call throws.
		PropertyInfo property = typeof(T).GetProperty(_propertyName);

		IComparable c1 = (IComparable) property.GetValue(x, null);
		IComparable c2 = (IComparable) property.GetValue(y, null);

		// Any order other than Ascending swaps the operands. For values 3 and 5, ascending
		// computes 3.CompareTo(5), which is negative, so 3 sorts first; otherwise 5.CompareTo(3)
		// is positive, so 5 sorts first.
		if (_sortOrder == BM_SortOrder.Ascending)
			return c1.CompareTo(c2);

		return c2.CompareTo(c1);
	}

	#endregion
}
}
