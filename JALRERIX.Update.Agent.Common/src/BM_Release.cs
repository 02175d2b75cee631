/*
 * Stores six text values describing one release, each starting as an empty string, and raises
 * PropertyChanged with the property's name after every assignment so bound listeners re-read it.
 * The setters store whatever they are given and then notify, so a listener always sees the new
 * value when the event arrives.
 */
using System;


using JALRERIX.Common.Data;



using System.ComponentModel;





using JALRERIX.COLORx.Transactions;





namespace JALRERIX.Update.Agent.Common
{
	public class BM_Release  : BM_BaseDataItem, INotifyPropertyChanged
	{

		#region INotifyPropertyChanged implementation
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when at least one handler is attached; with no subscribers
		/// the call does nothing.
		/// </summary>
		protected void NotifyPropertyChanged(String info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
		#endregion

		#region Private variables

		/// <summary>
		/// Every field starts as an empty string, so getters return non-null text until a caller
		/// assigns null, which the setters accept.
		/// </summary>
		private string _releaseName = "";

		private string _releaseVersion = "";

		private string _releaseProductId = "";

		private string _releaseDownloadLink = "";

		private string _releaseHelp = "";

		private string _releaseHelpLink = "";
		#endregion

		#region Public properties

 
		public string ReleaseName
		{
			get { return _releaseName; }
			set
			{
				_releaseName = value;
				// This fires on every assignment, even when the new value equals the old, and the
				// string must match the property name for bindings to refresh.
				NotifyPropertyChanged("ReleaseName");
			}
		}
 
		public string ReleaseVersion
		{
			get { return _releaseVersion; }
			set
			{
				_releaseVersion = value;
				NotifyPropertyChanged("ReleaseVersion");
			}
		}
 
		public string ReleaseProductId
		{
			get { return _releaseProductId; }
			set
			{
				_releaseProductId = value;
				NotifyPropertyChanged("ReleaseProductId");
			}
		}
 
		public string ReleaseDownloadLink
		{
			get { return _releaseDownloadLink; }
			set
			{
				_releaseDownloadLink = value;
				NotifyPropertyChanged("ReleaseDownloadLink");
			}
		}
 
		public string ReleaseHelp
		{
			get { return _releaseHelp; }
			set
			{
				_releaseHelp = value;
				NotifyPropertyChanged("ReleaseHelp");
			}
		}
 
		public string ReleaseHelpLink
		{
			get { return _releaseHelpLink; }
			set
			{
				_releaseHelpLink = value;
				NotifyPropertyChanged("ReleaseHelpLink");
			}
		}
		#endregion

		#region Constructors




		/// <summary>
		/// Leaves every field at its empty-string default.
		/// </summary>
		public BM_Release()
		{
			 



		}

		#endregion

		 
	}
}
