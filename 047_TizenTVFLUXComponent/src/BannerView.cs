using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
	///<summary>
	/// 어떠한 View들을 구현해도 무방하나 View들의 크기는 모두 같아야하는 Banner Component.
	/// BannerView는 ItemImage들을 카루셀형태로 표시합니다.
	/// 표시할 ItemImage데이터가 화면에 보여지는 시점에 BridgeClass의 BindItem/UnbindItem함수가 불려지기 때문에 
	/// FocusGainedItem/FocusLostItem에 적절한 데이터 Set/Reset 을 수행하시면 됩니다.
	///</summary>
	internal class BannerView : Component
	{
		/// <summary>
		/// banner 의 변경여부를 설정합니다. true 로 설정되면 banner 의 size 변경을 수행한 후 false 로 초기화 합니다.
		/// </summary>
		public bool ItemSizeChanged { get; set; } = false;
		/// <summary>
		/// banner 의 아이템 가로 세로 비율을 설정합니다.
		/// </summary>
		public float ItemAspectRatio { get; set; } = 0x00;
		/// <summary>
		/// banner 아이템 간 간격을 설정합니다.
		/// </summary>
		public int ItemGap { get; set; } = 1;
		private const int MAX_ITEM_BUFFER = 20;
		private const int MOVE_DURATION_TIME = 833;
		private const int FOCUS_DURATION_TIME = 100;
		private const int UNFOCUS_DURATION_TIME = 100;
		private int focuseOffset = 5;
		private readonly AlphaFunction BANNER_MOVE_CURVE = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
		private readonly Vector3 BANNER_UNFOCUSED_SCALE = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);

		private string moveOrder;

		private BannerBridge bannerViewbridge = null;
		private LinkedList<BannerItem> BannerViewitemList = new LinkedList<BannerItem>();
		private int moveOffset = 0;
		private int bannerItemWidth = 0;
		private bool moveFocusState = false;
		private int totalItemCount = 0;
		private int firstItemPositionX = 0;
		private int lastItemPositionX = 0;
		private bool bannerViewFocused = false;
		private int prevFocusedIndex = 0;
		private int focusedIndex = 0;
		private int requestFocusedIndex = -1;

		private ComponentBase adText = null; 
		#region for animator
		private readonly float defaultFocusInScaleFactor = 1.03f;
		private Vector3 focusedItemScaleFactor = null;
		// add ad 
		private FluxAnimation adTextAnimator = new FluxAnimation(100);
		// move animation
		private FluxAnimation MoveAnimator = new FluxAnimation(MOVE_DURATION_TIME);
		// focus animation
		private FluxAnimation FocusAnimator = new FluxAnimation(FOCUS_DURATION_TIME);
		// focus lost animation
		private FluxAnimation UnFocusAnimator = new FluxAnimation(UNFOCUS_DURATION_TIME);
		#endregion
		///<summary>
		/// 기본 BannerView를 만들면서 BridgeClass Override를 통해 구현한 BannerViewBridge Class객체를 제공합니다.
		/// BindActions Class가 필요합니다.
		///</summary>
		public BannerView() 
		{ 
			Initialize(null); 
		}

		///<param name="bridge">BannerView의 에 대한 정보 제공 객체</param>
		///<summary>
		/// 기본 BannerView를 만들면서 BridgeClass Override를 통해 구현한 BannerViewBridge Class객체를 제공합니다.
		/// BindActions Class가 필요합니다.
		///</summary>
		public BannerView(BannerBridge bridge) 
		{ 
			Initialize(bridge); 
		}

		/// <summary>
		/// Banner 와 Ad 를 함께 표시하는 형태의 Banner 를 만듭니다.
		/// </summary>
		/// <param name="bridge">Banner 의 대한 정보 제공 객체</param>
		/// <param name="ad">Banner 아래에 표시될 Ad</param>
		public BannerView(BannerBridge bridge, ComponentBase ad) 
		{
			Initialize(bridge);
			adText = ad;
		}

		/// <summary>
		/// FocusGain시 Focus된 아이템이 커지는 정도 Scale Factor입니다.
		/// (X Scale Factor - Focused Item => 1 /Focused Item Scale / 1.0f)
		/// (Y Scale Factor - Focused Item => 1 /Focused Item Scale / 1.0f)
		/// (NOTE: Origin Item의 Width X Factor = Focused Item Width)
		/// </summary>
		public float FocusedItemScaleFactor
		{
			get => focusedItemScaleFactor.X;
			set
			{
				focusedItemScaleFactor.X = value;
				focusedItemScaleFactor.Y = value;
			}
		}

		/// <summary>
		/// banner 의 subitem 들의 width 값을 설정합니다.
		/// </summary>
		public int BannerItemWidth
		{
			get => bannerItemWidth;
			set
			{
				// Setting the same width again does not trigger a rebuild of the item holders.
				if (bannerItemWidth == value) return;
				bannerItemWidth = value;
				ItemSizeChanged = true;
			}
		}

		/// <summary>
		/// 선텍된 item 의 index 를 설정합니다.
		/// </summary>
		public int FocusedIndex
		{
			get => focusedIndex;
			// Setting the value only records a request; focusedIndex changes on the next
			// UpdateLayout or BannerItemPositionSet.
			set => requestFocusedIndex = value;
		}

		/// <summary>
		/// index 번째 아이템을 제거합니다.
		/// </summary>
		/// <param name="index">제거하고자 하는 아이템의 인텍스</param>
		public bool RemoveItem(int index)
		{
			BannerItem itemtoRemove = null;
			// 아이템을 삭제 했으니 index 도 갱신해줌.
			foreach (BannerItem item in BannerViewitemList)
			{
				if (item.ItemIndex == index)
				{
					itemtoRemove = item;
				}
				else if (item.ItemIndex > index)
				{
					item.ItemIndex -= 1;
				}
			}

			if (itemtoRemove != null)
			{
				BannerViewitemList.Remove(itemtoRemove);
				DestroyUtility.DestroyView<BannerItem>(ref itemtoRemove);
				totalItemCount--;
			}

			// The result is always false, including when an item was removed.
			return false;
		}

		///<summary>
		/// Banner Layout을 새로 고칩니다.
		/// Banner에서 표시되는 Item이 변경되고 이 내용이 반영되어 Banner의 Layout을 새로 고쳐야 할 때 Call 해주시면 됩니다.
		/// Call시 FocusedIndex 위치로 Banner가 새로 구성됩니다.
		///</summary>
		public override void UpdateLayout()
		{
			// Layout is skipped until the view has a positive size, because item centring depends
			// on UnitSizeWidth.
			if (base.Size2D.Width <= 0 || base.Size2D.Height <= 0)
			{
				return;
			}

			// When the item count has not changed and there is neither a pending index request nor
			// a size change, the layout is kept as it is, so the current animation is not
			// restarted.
			if (((totalItemCount != 0) && (bannerViewbridge.GetItemCount() != 0) && (totalItemCount == bannerViewbridge.GetItemCount())))
			{
				if ((requestFocusedIndex < 0) && !ItemSizeChanged)
				{
					return;
				}
			}
			BannerItemPositionSet();
			ItemSizeChanged = false;
			AddFocusedAnimation(focusedIndex, bannerViewFocused);
			PlayFocusedAnimation();
		}

		/// <summary>
		/// 배너의 아이템들의 정렬에 필요한 상태를 확인하고 정렬 상태를 업데이트 합니다.
		/// </summary>
		public void BannerItemPositionSet()
		{
			// 최초 진입 및 변경이 필요할 경우 BannerViewitemList 를 구성합니다.
			if (!(totalItemCount != 0 && totalItemCount == bannerViewbridge.GetItemCount()
				&& Math.Min(totalItemCount, MAX_ITEM_BUFFER) == BannerViewitemList.Count) || ItemSizeChanged)
			{
				// fill itemlist
				InitializeItemPosition();
			}

			// A pending index request is carried out as an animated move, and the request is
			// cleared afterwards so it runs only once.
			if (requestFocusedIndex > -1)
			{
				MoveFocus("SETINDEX");
				requestFocusedIndex = -1;
			}
			else
			{
				// initial position
				SetItemPosition(focusedIndex);
			}
		}

		///<summary>
		/// 계산되었던 Banner 내부의 애니메이션이 실행중인지 확인합니다.
		///</summary>
		///<return>
		/// 플래그 값을 반환합니다.
		///</return>
		public bool IsPlaying()
		{
			bool PlayingFlag = false;
			PlayingFlag |= UnFocusAnimator?.State == Tizen.NUI.Animation.States.Playing;
			PlayingFlag |= MoveAnimator?.State == Tizen.NUI.Animation.States.Playing;
			PlayingFlag |= FocusAnimator?.State == Tizen.NUI.Animation.States.Playing;

			return PlayingFlag;
		}

		///<summary>
		/// Right, Left 요구 방향으로 아이템들을 Page 단위로 이동 시킵니다. 
		/// (NOTE: 전체 아이템 사이즈는 2가지 이상이어야 한다.)
		///</summary>
		///<param name="order">"Left", "Right" 이동 방향 </param>
		public void MoveFocus(string order)
		{
			// Requests that arrive while any animation is still playing are dropped rather than
			// queued.
			if (IsPlaying())
				return;
			// With zero or one item there is nothing to rotate, and the wrap-around below would
			// keep the index the same.
			if (totalItemCount <= 1) return;

			prevFocusedIndex = focusedIndex;
			moveFocusState = true;
			if (order == "Left")
			{
				focusedIndex--;
				if (focusedIndex < 0)
				{
					focusedIndex = totalItemCount - 1;
				}
			}
			else if (order == "Right")
			{
				focusedIndex++;
				if (focusedIndex >= totalItemCount)
				{
					focusedIndex = 0;
				}
			}
			else if (order == "SETINDEX")
			{
				focusedIndex = requestFocusedIndex;
				requestFocusedIndex = -1;
			}

			// A negative result means no unfocus animation was queued, so focus flags are cleared
			// by hand; otherwise AddFocusedAnimation would skip items that are still marked as
			// focused.
			if (AddUnFocusedAnimation(prevFocusedIndex, bannerViewFocused) < 0)
			{
				foreach (BannerItem item in BannerViewitemList)
				{
					if (item.focusedState)
					{
						item.focusedState = false;
					}
				}
			}

			moveOrder = order;
			UnFocusAnimator?.Play();
		}

		/// <summary>
		/// BannerView 자원을 반납합니다.
		/// </summary>
		protected override void Dispose(DisposeTypes type)
		{
			if (disposed)
			{
				return;
			}

			if (type == DisposeTypes.Explicit)
			{	// destruct successfully first (managed object)
				foreach (BannerItem item in BannerViewitemList)
				{
					FLUX.Component.Utility.Dispose(this, item);
				}
				BannerViewitemList.Clear();
				BannerViewitemList = null;

				MoveAnimator.Finished -= MoveAnimatorFinished;
				UnFocusAnimator.Finished -= UnFocusAnimatorFinished;
				DestroyUtility.DestroyAnimation<FluxAnimation>(ref MoveAnimator);
				DestroyUtility.DestroyAnimation<FluxAnimation>(ref FocusAnimator);
				DestroyUtility.DestroyAnimation<FluxAnimation>(ref UnFocusAnimator);
				DestroyUtility.DestroyAnimation<FluxAnimation>(ref adTextAnimator);
				bannerViewbridge = null;
				adText = null;
			}
			base.Dispose(type); // In Xamarin, this should be placed in the end because it tries to apply behind jobs without full data.

		}

		#region Private Functions
		// Initialize
		private void Initialize(BannerBridge bridge)
		{
			// Every constructor ends up here, so the parameterless one always throws.
			if (bridge == null)
			{
				throw new ArgumentNullException(" Banner bridge is NULL !!!");
			}
			bannerViewbridge = bridge;
			focusedIndex = 0;

			UnFocusAnimator.Finished += UnFocusAnimatorFinished;
			MoveAnimator.Finished += MoveAnimatorFinished;
			FocusAnimator.Finished += FocusAnimatorFinished;

			// 기본 포커스 인 비율 초기화
			focusedItemScaleFactor = new Vector3(defaultFocusInScaleFactor, defaultFocusInScaleFactor, Constant.SCALE_ORIGINAL);
		}

		private void FocusAnimatorFinished(object sender, EventArgs e)
		{
			Debug.Write("FocusAnimatorFinished");
		}

		// make a viewholders
		private void InitializeItemPosition()
		{
			// No more than MAX_ITEM_BUFFER holders are created, whatever the bridge's item count;
			// these holders are then recycled by MoveItem.
			int count = (bannerViewbridge.GetItemCount() > MAX_ITEM_BUFFER) ? MAX_ITEM_BUFFER : bannerViewbridge.GetItemCount();

			// Existing holders are destroyed only when the item count or the item size has
			// changed.
			if ((bannerViewbridge.GetItemCount() != totalItemCount) || ItemSizeChanged)
			{
				foreach (BannerItem item in BannerViewitemList)
				{
					BannerItem itemtoDelete = item;
					DestroyUtility.DestroyView<BannerItem>(ref itemtoDelete);
				}
				BannerViewitemList.Clear();
			}

			int preItemCount = -1;
			int afterItemCount = 1;
			int preItemIndex = 0;
			int afterItemIndex = 0;
			bool beforFocusedItemFlag = true;

			// A focused index left over from a larger data set is reset to 0.
			if (focusedIndex > bannerViewbridge.GetItemCount() - 1)
			{
				focusedIndex = 0;
			}
			// Holders are added in alternating order: the focused index first, then one after it
			// at the end, then one before it at the front, and so on. This keeps the focused item
			// near the middle of the list.
			for (int i = focusedIndex; i < count + focusedIndex; i++)
			{
				//center
				if (i == focusedIndex)
				{
					BannerItem item = CreateItem(0, i);
					BannerViewitemList.AddLast(item);

					// Distance each neighbour shifts so that the enlarged focused item does not
					// overlap it. For example, width 600 and factor 1.03 give 600 * 0.03 / 2 = 9.
					focuseOffset = (int)((item.UnitSize.Width * (focusedItemScaleFactor.X - 1)/ 2));
					afterItemIndex = preItemIndex = focusedIndex;
				}
				else
				{
					if (beforFocusedItemFlag)
					{
						// The next index wraps past the last item: preItemIndex + afterItemCount
						// is reset to 0 and counts up from there.
						if (preItemIndex + afterItemCount > bannerViewbridge.GetItemCount() - 1)
						{
							preItemIndex = 0;
							afterItemCount = 0;
						}
						BannerItem item = CreateItem(preItemIndex, afterItemCount);
						BannerViewitemList.AddLast(item);
						afterItemCount++;
					}
					else
					{

						// The previous index wraps before item 0 to count - 1, because
						// afterItemIndex becomes the item count and preItemCount restarts at -1.
						if (afterItemIndex + preItemCount < 0)
						{
							afterItemIndex = bannerViewbridge.GetItemCount();
							preItemCount = -1;
						}

						BannerItem item = CreateItem(afterItemIndex, preItemCount);
						BannerViewitemList.AddFirst(item);

						preItemCount--;
					}
					beforFocusedItemFlag = !beforFocusedItemFlag;
				}
			}
			totalItemCount = bannerViewbridge.GetItemCount();
		}

		private BannerItem CreateItem(int lastItemCount, int index)
		{
			BannerItem bannerItem = new BannerItem() { UnitPosition = new UnitPosition(0, 0), UnitSize = new UnitSize(0, 0) };
			bannerViewbridge.BindBannerItem((lastItemCount + index), bannerItem);
			bannerItem.UpdateLayout();
			bannerItem.ItemIndex = (lastItemCount + index);

			Add(bannerItem);

			return bannerItem;
		}

		/// <summary>
		/// lastIndex 뷰홀더의 중앙을 sua_container 의 중앙에 위치시킵니다.
		/// </summary>
		private void SetItemPosition(int lastIndex)
		{
			int basePosition = 0;
			int itemOffset = 0;
			foreach (BannerItem viewHolder in BannerViewitemList)
			{
				if (basePosition == 0)
				{
					viewHolder.UnitPositionX = basePosition;
				}
				else
				{
					viewHolder.UnitPositionX = basePosition + ItemGap;
				}

				basePosition = viewHolder.UnitPositionX + viewHolder.UnitSizeWidth;

				if (viewHolder.ItemIndex == lastIndex)
				{
					// Shift that centres item lastIndex in the container; it is applied to every
					// holder in the second loop.
					itemOffset = UnitSizeWidth / 2 - (viewHolder.UnitPositionX + (viewHolder.UnitSizeWidth / 2));
				}

				viewHolder.UnitSizeHeight = UnitSizeHeight;
				viewHolder.UpdateLayout();
			}

			bool firstItemfind = true;
			foreach (BannerItem view in BannerViewitemList)
			{
				view.UnitPositionX += itemOffset;
				lastItemPositionX = view.UnitPositionX + view.UnitSizeWidth;
				if (firstItemfind)
				{
					firstItemPositionX = view.UnitPositionX;
					firstItemfind = false;
				}
			}

			// visual size exceed container in case
			if (BannerViewitemList.Count == 2)
			{
				firstItemPositionX = lastItemPositionX * -1;
			}
		}

		///<summary>
		/// 하이라이트 아이템용 ItemImage Focus 애니메이션 Layout들을 API 추가호출 없이 Update해주는 함수입니다. 아이템 갱신등에 의하여 Layout이 변경되신 경우 호출 해 주시면 됩니다.
		///</summary>
		public void AddFocusedAnimation(int focusIndex, bool Focused)
		{
			if (FocusAnimator == null)
			{
				return;
			}

			// Run with basic action if animation is already playing
			if (FocusAnimator.State == Tizen.NUI.Animation.States.Playing)
			{
				FocusAnimator.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			}

			FocusAnimator.Clear();
			if (UnFocusAnimator.State == Tizen.NUI.Animation.States.Playing)
			{
				UnFocusAnimator.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
				foreach (BannerItem item in BannerViewitemList)
				{
					if (item.focusedState)
					{
						item.focusedState = false;
					}
				}
				// we have to clear animation bucket only if banner is not moved.
				if (moveFocusState == false)
				{
					UnFocusAnimator.Clear();
				}
			}


			bool focusInFlag = false;

			// The next three checks set focusInFlag only when the banner is focused and no move is
			// in progress; a focus during a move is only recorded, and the scale-up follows in
			// MoveAnimatorFinished.
			if (bannerViewFocused == true)
			{
				if ((Focused == true) && (moveFocusState == false))
				{
					focusInFlag = true;
					bannerViewFocused = Focused;
				}
			}

			if (bannerViewFocused == false)
			{
				if ((Focused == true) && (moveFocusState == true))
				{
					bannerViewFocused = Focused;
				}
			}

			if (bannerViewFocused == false)
			{
				if ((Focused == true) && (moveFocusState == false))
				{
					bannerViewFocused = Focused;
					focusInFlag = true;
				}
			}

			if (focusInFlag)
			{
				foreach (BannerItem item in BannerViewitemList)
				{
					// Items that are already enlarged or shifted are skipped so that the relative
					// AnimateBy offsets are not applied twice.
					if (item.focusedState)
						continue;

					// set scale animator
					if (item.ItemIndex == focusIndex)
					{
						FocusAnimator.AnimateTo(item, "Scale", focusedItemScaleFactor, null);
						item.focusedState = true;
						if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
						{
							FocusAnimator.AnimateBy(adText, "UnitPositionX", -1 * focuseOffset, BANNER_MOVE_CURVE);
						}
						else
						{
							FocusAnimator.AnimateBy(adText, "UnitPositionX", focuseOffset, BANNER_MOVE_CURVE);
						}
						FocusAnimator.AnimateBy(adText, "UnitPositionY", 1, BANNER_MOVE_CURVE);
					}
					else if ((totalItemCount == 2) && (focusIndex == 1) && (item.ItemIndex == 0))
					{
						// left
						FocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * -1, BANNER_MOVE_CURVE);
						item.focusedState = true;
					}
					else if (item.ItemIndex == focusIndex + 1)
					{
						FocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset, BANNER_MOVE_CURVE);
						item.focusedState = true;
					}
					else if ((focusIndex == totalItemCount - 1) && (item.ItemIndex == 0))
					{
						FocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset, BANNER_MOVE_CURVE);
						item.focusedState = true;
					}
					else if ((focusIndex == 0) && (item.ItemIndex == totalItemCount - 1))
					{
						FocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * -1, BANNER_MOVE_CURVE);
						item.focusedState = true;
					}
					else if (item.ItemIndex == focusIndex - 1)
					{
						FocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * -1, BANNER_MOVE_CURVE);
						item.focusedState = true;
					}
				}
			}

		}

		///<summary>
		/// 하이라이트 아이템용 ItemImage Focus 애니메이션을 구동하는 함수입니다.
		///</summary>
		public void PlayFocusedAnimation()
		{
			FocusAnimator?.Play();

		}

		///<summary>
		/// 하이라이트 아이템용 ItemImage UnFocused 애니메이션 Layout들을 API 추가호출 없이 Update해주는 함수입니다. 아이템 갱신등에 의하여 Layout이 변경되신 경우 호출 해 주시면 됩니다.
		///</summary>
		public int AddUnFocusedAnimation(int index, bool Focused)
		{
			int unfcousedItemCount = -1;

			if ((FocusAnimator == null) || (UnFocusAnimator == null))
			{
				return unfcousedItemCount;
			}

			// Run with dim action on basic action if animation is already playing
			if (UnFocusAnimator.State == Tizen.NUI.Animation.States.Playing)
			{
				UnFocusAnimator.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			}
			UnFocusAnimator.Clear();

			if (FocusAnimator.State == Tizen.NUI.Animation.States.Playing)
			{
				FocusAnimator.Stop(Tizen.NUI.Animation.EndActions.StopFinal);

				// we have to clear animation bucket only if banner is not moved.
				if (moveFocusState == false)
				{
					FocusAnimator.Clear();
				}
			}
			bool focusOutFlag = false;

			if (bannerViewFocused == true)
			{
				if ((Focused == true) && (moveFocusState == true))
				{
					focusOutFlag = true;
					bannerViewFocused = Focused;
				}
			}

			// Focus that is kept without a move needs no unfocus animation, so -1 is returned.
			if ((bannerViewFocused == true) && (Focused == true) && (moveFocusState == false))
			{
				bannerViewFocused = Focused;
				return unfcousedItemCount;
			}

			if ((bannerViewFocused == true) && (Focused == false) && (moveFocusState == true))
			{
				bannerViewFocused = Focused;
				focusOutFlag = true;
			}

			if ((bannerViewFocused == true) && (Focused == false) && (moveFocusState == false))
			{
				focusOutFlag = true;
			}

			if ((bannerViewFocused == false) && (Focused == true) && (moveFocusState == true))
			{
				bannerViewFocused = Focused;
				return unfcousedItemCount;
			}

			if ((bannerViewFocused == false) && (Focused == false) && (moveFocusState == false))
			{
				return unfcousedItemCount;
			}

			bannerViewFocused = Focused;
			unfcousedItemCount = 0;

			if (focusOutFlag)
			{
				foreach (BannerItem item in BannerViewitemList)
				{
					if (!item.focusedState)
						continue;

					if (item.ItemIndex == index)
					{
						UnFocusAnimator.AnimateTo(item, "Scale", BANNER_UNFOCUSED_SCALE, null);
						if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
						{
							UnFocusAnimator.AnimateBy(adText, "UnitPositionX", focuseOffset, BANNER_MOVE_CURVE);
						}
						else
						{
							UnFocusAnimator.AnimateBy(adText, "UnitPositionX", -1 * focuseOffset, BANNER_MOVE_CURVE);
						}
						UnFocusAnimator.AnimateBy(adText, "UnitPositionY", -1, BANNER_MOVE_CURVE);
						item.focusedState = false;
						unfcousedItemCount++;
					}
					else if ((totalItemCount == 2) && (index == 0) && (item.ItemIndex == 1))
					{
						UnFocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * -1, BANNER_MOVE_CURVE);
						item.focusedState = false;
						unfcousedItemCount++;
					}
					else if ((totalItemCount == 2) && (index == 1) && (item.ItemIndex == 0))
					{
						UnFocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset, BANNER_MOVE_CURVE);
						item.focusedState = false;
						unfcousedItemCount++;
					}
					else if (item.ItemIndex == index + 1)
					{
						UnFocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * -1, BANNER_MOVE_CURVE);
						item.focusedState = false;
						unfcousedItemCount++;
					}
					else if ((index == totalItemCount - 1) && (item.ItemIndex == 0))
					{
						UnFocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * -1, BANNER_MOVE_CURVE);
						item.focusedState = false;
						unfcousedItemCount++;
					}
					else if ((index == 0) && (item.ItemIndex == totalItemCount - 1) && totalItemCount != 1)
					{
						UnFocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset, BANNER_MOVE_CURVE);
						item.focusedState = false;
						unfcousedItemCount++;
					}
					else if (item.ItemIndex == index - 1)
					{
						UnFocusAnimator.AnimateBy(item, "UnitPositionX", focuseOffset * 1, BANNER_MOVE_CURVE);
						item.focusedState = false;
					}
				}
			}
			return unfcousedItemCount;
		}

		///<summary>
		/// 하이라이트 아이템용 ItemImage UnFocused 애니메이션을 구동하는 함수입니다.
		///</summary>
		public void PlayUnFocusedAnimation()
		{
			UnFocusAnimator?.Play();
		}

		private void MoveAnimatorFinished(object sender, EventArgs e)
		{
			// The move is over, so items shift back around the new focused item and the caption
			// fades back in.
			moveFocusState = false;
			AddFocusedAnimation(focusedIndex, bannerViewFocused);
			foreach (BannerItem item in BannerViewitemList)
			{
				if (item.moveState)
				{
					item.moveState = false;
				}
			}

			if (adTextAnimator?.State == Tizen.NUI.Animation.States.Playing)
			{
				adTextAnimator?.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			}
			adTextAnimator?.Clear();
			adTextAnimator?.AnimateTo(adText, "Opacity", 1.0f, BANNER_MOVE_CURVE);
			adTextAnimator?.Play();

			FocusAnimator?.Play();
		}

		private void UnFocusAnimatorFinished(object sender, EventArgs e)
		{
			int offset = 0;
			if (prevFocusedIndex != focusedIndex)
			{
				foreach (BannerItem item in BannerViewitemList)
				{
					if (item.ItemIndex == focusedIndex)
					{
						// index가 바뀌었있으니 바뀐 기준으로 offset을 구한다. 
						offset = moveOffset = (UnitSizeWidth / 2 - (item.UnitPositionX + (item.UnitSizeWidth / 2)));

						// 이벤트 endsnap 으로 호출 된 moveFoucs 일 경우
						if (moveOrder == "SETINDEX")
						{
							// 음수일 경우 우측으로 이동 / 양수일 경우 좌측으로 이동
							if (offset > 0)
							{
								moveOrder = "Left";
							}
							else if (offset < 0)
							{
								moveOrder = "Right";
							}
						}
						break;
					}
				}
			}

			// The move runs only after a focus change started by MoveFocus; an unfocus that is not
			// part of a move stops here.
			if (!moveFocusState || moveOrder == null)
			{
				return;
			}

			MoveItem(moveOffset, moveOrder);
			moveOrder = null;
			if (adTextAnimator?.State == Tizen.NUI.Animation.States.Playing)
			{
				adTextAnimator?.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			}
			adTextAnimator?.Clear();
			adTextAnimator?.AnimateTo(adText, "Opacity", 0.0f, BANNER_MOVE_CURVE);
			adTextAnimator?.Play();

			MoveAnimator?.Play();
		}

		private bool MoveItem(int offset, string direction)
		{
			if (MoveAnimator == null)
			{
				return false;
			}

			// Run with dim action on basic action if animation is already playing
			if (MoveAnimator.State == Tizen.NUI.Animation.States.Playing)
			{
				MoveAnimator.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
			}
			MoveAnimator.Clear();

			LinkedList<BannerItem> needToReplaceViewList = new LinkedList<BannerItem>();
			// 화면 이동시 이동하려는 목표 지점을 지났을 경우 Item View가 화면 밖으로 벗어나게 될 상황 체크
			foreach (BannerItem item in BannerViewitemList)
			{
				int movedPosition = item.UnitPositionX + offset;
				if (direction == "Left")
				{
					// Moving left, an item whose new X passes half a width beyond the old right
					// edge wraps around to the front of the list and is rebound to the index
					// before the current first item.
					if (movedPosition > lastItemPositionX - (item.UnitSizeWidth / 2))
					{
						needToReplaceViewList.AddLast(item);
					}
					else
					{
						// Items whose right edge stays at or beyond about -11 after the shift, and
						// whose left edge is within the container plus one item width, are
						// animated; the rest jump straight to the new position.
						if (item.UnitPositionX + item.UnitSizeWidth + offset >= -11 && item.UnitPositionX <= UnitSizeWidth + item.UnitSizeWidth + offset + 11)
						{
							MoveAnimator.AnimateBy(item, "UnitPositionX", offset, BANNER_MOVE_CURVE);
							item.moveState = true;
						}
						else
						{
							item.UnitPositionX += offset;
						}
					}
				}

				if (direction == "Right")
				{
					// Moving right, an item whose new X passes half a width before the old left
					// edge wraps around to the end of the list and is rebound to the index after
					// the current last item.
					if (movedPosition < firstItemPositionX - (item.UnitSizeWidth / 2))
					{
						needToReplaceViewList.AddLast(item);
					}
					else
					{
						if (item.UnitPositionX + item.UnitSizeWidth >= -11 && item.UnitPositionX <= UnitSizeWidth + item.UnitSizeWidth - offset + 11)
						{
							MoveAnimator.AnimateBy(item, "UnitPositionX", offset, BANNER_MOVE_CURVE);
							item.moveState = true;
						}
						else
						{
							item.UnitPositionX += offset;
						}
					}
				}
			}

			int processedPosition = 0;

			bool animNextFlag = false;
			foreach (BannerItem item in needToReplaceViewList)
			{
				BannerViewitemList.Remove(item);
				bannerViewbridge.UnbindBannerItem(item.ItemIndex, item);
				item.UpdateLayout();

				LinkedListNode<BannerItem> last = BannerViewitemList.Last;
				LinkedListNode<BannerItem> first = BannerViewitemList.First;
				BannerItem lastValue = last?.Value;
				BannerItem firstValue = first?.Value;
				if ((firstValue == null) || (lastValue == null))
				{
					// Expected to be there is no case
					continue;
				}

				int nextItemIndex = 0;
				animNextFlag = false;
				if (direction == "Left")
				{
					// 추가될 대상 Item의 Index
					nextItemIndex = firstValue.ItemIndex - 1;
					if (nextItemIndex < 0)
					{
						nextItemIndex = totalItemCount - 1;
					}

					bannerViewbridge.BindBannerItem(nextItemIndex, item);
					item.UnitSizeHeight = UnitSizeHeight;
					item.UpdateLayout();
					item.ItemIndex = nextItemIndex;
					item.UnitSizeHeight = DisplayMetrics.Instance.PixelToUnit(Size2D.Height);

					BannerViewitemList.AddFirst(item);

					int nextItemIndexForPosition = 0;
					if (processedPosition == 0)
					{

						if (nextItemIndex + 1 > totalItemCount - 1)
						{
							nextItemIndexForPosition = 0;
						}
						else
						{
							nextItemIndexForPosition = nextItemIndex + 1;
						}

						// Only the first recycled item is placed from the neighbour already in the
						// list; later ones chain off processedPosition, each one item width plus
						// ItemGap further left.
						processedPosition = GetItemPositionX(nextItemIndexForPosition, out animNextFlag);
					}

					if (!animNextFlag)
					{
						// If the neighbour is not animating, its X already includes offset, so
						// offset is taken back out before placing; the animated target adds it
						// again.
						processedPosition -= offset;
					}

					// A recycled item sits ItemGap to the left of its right-hand neighbour; it is
					// animated only if some part of it ends up right of X = 0.
					item.UnitPositionX = processedPosition - (item.UnitSizeWidth + ItemGap);
					if (item.UnitPositionX + item.UnitSizeWidth + offset > 0)
					{
						MoveAnimator.AnimateTo(item, "UnitPositionX", item.UnitPositionX + offset, BANNER_MOVE_CURVE);
						item.moveState = true;
						animNextFlag = true;
					}
					else
					{
						item.UnitPositionX += offset;
					}

					processedPosition = item.UnitPositionX;
				}
				else if (direction == "Right")
				{
					nextItemIndex = lastValue.ItemIndex + 1;
					if (nextItemIndex >= totalItemCount)
					{
						nextItemIndex = 0;
					}

					bannerViewbridge.BindBannerItem(nextItemIndex, item);
					item.UnitSizeHeight = UnitSizeHeight;
					item.UpdateLayout();
					item.ItemIndex = nextItemIndex;
					item.UnitSizeHeight = DisplayMetrics.Instance.PixelToUnit(Size2D.Height);

					BannerViewitemList.AddLast(item);

					int nextItemIndexForPosition = 0;
					if (nextItemIndex - 1 < 0)
					{
						nextItemIndexForPosition = totalItemCount - 1;
					}
					else
					{
						nextItemIndexForPosition = nextItemIndex - 1;
					}

					processedPosition = GetItemPositionXAddSizeWidth(nextItemIndexForPosition, out animNextFlag);

					if (!animNextFlag)
					{
						processedPosition -= offset;
					}


					// A recycled item sits ItemGap past the right edge of its left-hand neighbour,
					// whose position GetItemPositionXAddSizeWidth supplies.
					item.UnitPosition.X = processedPosition + ItemGap;
					if (item.UnitPosition.X + offset < UnitSizeWidth)
					{
						MoveAnimator.AnimateTo(item, "UnitPositionX", item.UnitPosition.X + offset, BANNER_MOVE_CURVE);
						item.moveState = true;
						animNextFlag = true;
					}
					else
					{
						item.UnitPosition.X += offset;
						animNextFlag = false;
					}
				}

			}
			needToReplaceViewList.Clear();
			needToReplaceViewList = null;
			return true;
		}

		private int GetItemPositionXAddSizeWidth(int index, out bool animstate)
		{
			int result = 0;
			animstate = false;
			foreach (BannerItem item in BannerViewitemList)
			{
				if (item.ItemIndex == index)
				{
					animstate = item.moveState;
					result = item.UnitPosition.X + item.UnitSize.Width;
				}
			}
			return result;
		}

		private int GetItemPositionX(int index, out bool animstate)
		{
			int result = 0;
			animstate = false;
			foreach (BannerItem item in BannerViewitemList)
			{
				if (item.ItemIndex == index)
				{
					animstate = item.moveState;
					result = item.UnitPosition.X;
				}
			}
			return result;
		}

		/// <summary>
		/// banner item 의 실제 높이 값을 픽셀로 변환하여 반환합니다.
		/// </summary>
		internal int ItemRealHeight()
		{
			int itemHeight = 0;
			// When the aspect ratio is 0 or close to it, 0 is returned rather than dividing by it.
			if (ItemAspectRatio > 0.00001f)
			{
				int itemWidth = ItemRealWidth();
				itemHeight = (int)(itemWidth / ItemAspectRatio);
			}
			return itemHeight;
		}

		/// <summary>
		/// banner item 의 실제 너비 값을 픽셀로 변환하여 반환합니다.
		/// </summary>
		/// <returns>pixel 로 변경된 값</returns>
		private int ItemRealWidth()
		{
			int resentItemWidth = 0;
			if (bannerItemWidth > 0)
			{
				resentItemWidth = DisplayMetrics.Instance.UnitToPixel(bannerItemWidth);
			}
			else
			{
				// Without an explicit width, the item fills the UI area minus the left and right
				// margins, in pixels.
				int PolicyManagerW = PolicyManager.Instance.UIAreaUnitSize.Width;
				int PolicyManagerH = PolicyManager.Instance.UIAreaUnitSize.Height;
				int leftMarginW = (int)PolicyManager.Instance.Margin[0];
				int rightMarginW = (int)PolicyManager.Instance.Margin[1];
				resentItemWidth = DisplayMetrics.Instance.UnitToPixel(PolicyManagerW) - leftMarginW - rightMarginW;
			}

			return resentItemWidth;
		}

		#endregion
	}
}
