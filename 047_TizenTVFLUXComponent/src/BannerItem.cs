using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component
{
	///<summary>
	/// Banner에 itemView로 사용하기 위한 Wrapper사용 View Class in yellow zone layout.
	///</summary>
	public class BannerItem : Layout
	{
		/// <summary>
		/// Set while the focus animation has scaled or shifted this item, so that the unfocus
		/// animation reverses it only once.
		/// </summary>
		internal bool focusedState = false;

		internal bool unfocusedState = false;

		/// <summary>
		/// Set while MoveAnimator is animating this item; neighbours use it to decide whether their
		/// position already includes the move offset.
		/// </summary>
		internal bool moveState = false;

		/// <summary>
		/// Data index bound through the bridge; -1 until the item is bound.
		/// </summary>
		private int index = -1;

		private ImageBox ItemImage = new ImageBox();

		///<summary>
		/// BannerItem을 만듭니다.
		///</summary>
		public BannerItem() : base(LayoutTypes.Frame)
		{
			Initialize();
		}

		///<summary>
		/// 아이템으로 사용할 ImageBox를 반환합니다.
		///</summary>
		public ImageBox ItemImageBox
		{
			get
			{
				return ItemImage;
			}
		}

		/// <summary>
		///  BannerItem 이미지 ResourceUrl.
		/// </summary>
		public string ResourceUrl
		{
			get
			{
				return ItemImage.ResourceUrl;
			}
			set
			{
				ItemImage.ResourceUrl = value;
			}
		}

		///<summary>
		/// BannerItem Layout 을 새로 고칩니다 
		///</summary>
		public override void UpdateLayout()
		{
			base.UpdateLayout();
		}


		/// <summary>
		/// ComponentView - BannerViewIndicator에서 ComponentView 동작에 필요한 함수 입니다.
		/// </summary>
		/// <returns>
		/// ComponentView를 반환합니다.
		/// </returns>
		internal Component GetButton()
		{
			Component component = null;
			for (uint i = 0; i < ChildCount; i++)
			{
				// When several children implement IBannerItem, the last one's button wins; when
				// none do, null is returned.
				IBannerItem item = GetChildAt(i) as IBannerItem;
				if(item != null)
				{
					component = item.GetButton();
				}
			}

			return component;
		}

		// Dispose Internal
		protected override void Dispose(DisposeTypes type)
		{
			if (disposed)
			{
				return;
			}
			if (type == DisposeTypes.Explicit)
			{
				// Only an explicit dispose destroys the image; a finalizer path leaves it to the
				// base class.
				DestroyUtility.DestroyView<ImageBox>(ref ItemImage);
				ItemImage = null;
			}

			base.Dispose(type);
		}

		#region for banner view
		internal int ItemIndex
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		// create model property
		private void Initialize()
		{
			Add(ItemImage);
		}
		#endregion
	}
}
