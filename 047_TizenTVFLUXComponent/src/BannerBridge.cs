namespace Tizen.TV.FLUX.Component
{
	/// <summary>
	///  Banner view item 을 공급하는 전략 객체 입니다.
	/// </summary>
	public abstract class BannerBridge
	{
		/// <summary>
		///  view holder 가 화면에 붙을때 불립니다.
		///  Item Types 이 FLUX.Component.Banner.BannerTypes.View 로 생성 된경우
		///  BannerItem 에 data bind 할 객체를 추가 해 줍니다.
		/// </summary>
		/// <param name="index">지정된 index</param>
		/// <param name="bannerItem">BannerItem 객체</param>
		public abstract void BindBannerItem(int index, BannerItem bannerItem);

		/// <summary>
		///  view holder 가 화면에 않보일때 불리며 BannerItem 에 data bind 객체를 제거해 줍니다.
		/// </summary>
		/// <param name="index">지정된 index</param>
		/// <param name="bannerItem">BannerItem 객체</param>
		public abstract void UnbindBannerItem(int index, BannerItem bannerItem);

		/// <summary>
		///  view holder가 화면에 붙을때 불립니다.
		///  Item Types이 FLUX.Component.Banner.BannerTypes.Image로 생성된 경우
		///  Resource Url을 set해 주어야 합니다.
		/// </summary>
		/// <param name="index">지정된 index</param>
		/// <param name="bannerItem">BannerItem 객체</param>
		public abstract void FocusGainedBannerItem(int index, BannerItem bannerItem);

		/// <param name="index">지정된 index</param>
		/// <param name="bannerItem">BannerItem 객체</param>
		public abstract void FocusLostBannerItem(int index, BannerItem bannerItem);

		/// <summary>
		///  Banner에 보여질 item 총 갯수를 반환합니다.
		/// </summary>
		/// <returns>
		///  Banner에 보여질 item 총 갯수
		/// </returns>
		public abstract int GetItemCount();
	}
}
