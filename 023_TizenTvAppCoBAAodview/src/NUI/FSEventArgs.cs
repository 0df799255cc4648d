using System;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
	internal abstract class FSEventArgs : EventArgs
	{
		public enum FSEventType
		{
			///Model to ViewModel
			ModelDataChanged,
			///ViewModel to View
			ViewModelInsertItem,
			ViewModelUpdateItem,
			ViewModelRemoveItem,
			ViewModelInsertGroup,
			ViewModelUpdateGroup,
			ViewModelRemoveGroup,
			ViewModelDiffFinished,
			ViewModelReset,

			///Custom event type for item focusable change.
			ViewModelFocusableChange,

			/// To allow 'configuring CP' in FS, CP-UI relationship changed to '1 : 1'
			UpdateToShowItem,

			ViewModelUpdateToShowItem,

			///Model to ViewModel: the end of a bulk change
			ModelDiffBulkDone,
			///ViewModel to View: a move of tiles was cancelled
			ViewModelCancelMoveItem,
		}

		public FSEventType Type { get; private set; }
		public object[] Params { get; protected set; }

		public FSEventArgs(FSEventType type, params object[] args)
		{
			Type = type;
			Params = args;
		}

		public override string ToString()
		{
			return "Type=" + Type.ToString() + ", Param Len=" + Params?.Length.ToString();
		}
	}

	internal class FSModelEventArgs : FSEventArgs
	{
		public Tile Tile { get; private set; }
		public Tile Parent { get; private set; }
		public int GroupIndex { get; private set; }
		public int ItemIndex { get; private set; }

		public FSModelEventArgs(FSEventType type, object param1 = null, object param2 = null, object param3 = null, 
		                           Tile tile = null, Tile parent = null, int groupIndex = -1, int itemIndex = -1)
		                           : base(type, null)
		{
			///Upate the parent class
			Params = new Object[] { param1, param2, param3 };

			Tile = tile;
			Parent = parent;
			GroupIndex = groupIndex;
			ItemIndex = itemIndex;
		}
	}

	internal class FSViewModelEventArgs : FSEventArgs
	{
		public TileViewModel Tile { get; private set; }
		public TileViewModel Parent { get; private set; }
		public int GroupIndex { get; private set; }
		public int ItemIndex { get; private set; }

		public FSViewModelEventArgs(FSEventType type, object param1 = null, object param2 = null, object param3 = null,
		                               TileViewModel tile = null, TileViewModel parent = null, int groupIndex = -1, int itemIndex = -1)
		                               : base(type, null)
		{
			///Upate the parent class
			Params = new Object[] { param1, param2, param3 };

			this.Tile = tile;
			Parent = parent;
			GroupIndex = groupIndex;
			ItemIndex = itemIndex;
		}
	}
}
