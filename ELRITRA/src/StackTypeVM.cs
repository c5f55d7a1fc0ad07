/*
 * Keeps a cluster type and derives its upper-case display title. Setting the type also raises
 * ArrayTypeTxt because the title is computed from it. IsPropertyChanged is a separate flag with
 * its own notification.
 */
using System.Windows;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public class StackTypeVM : BaseVM 
	{
        private ClusterType _stackType;
		public ClusterType LocalStackType 
		{
			get { return _stackType; }
			set 
			{
				if (_stackType == value)
					return;
				_stackType = value;

				OnPropertyChanged("ArrayTypeTxt");
				OnPropertyChanged("LocalStackType");
			}
		}

		public string ArrayTypeTxt 
		{
			get 
			{
				switch (LocalStackType) 
				{
					case ClusterType.suspendedArray:
						return "SUSPENDED ARRAY";
					case ClusterType.suspendedSubWooferArray:
						return "SUSPENDED SUBWOOFER ARRAY";
					case ClusterType.stackSubWooferArray:
						return "GROUND STACK ARRAY";
					case ClusterType.distributedSubWooferArray:
						return "DISTRIBUTED SUBWOOFER ARRAY";
					default:
						// Any other cluster type has no title and shows as empty text.
						return "";
				}
			}
		}

		private bool _IsPropertyChanged;
		public bool IsPropertyChanged 
		{
			get { return _IsPropertyChanged; }
			set 
			{
				if (_IsPropertyChanged == value)
					return;
				_IsPropertyChanged = value;
				
				OnPropertyChanged("IsPropertyChanged");
			}
		}
    }
}
