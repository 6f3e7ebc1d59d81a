/// <summary>
/// Enums and delegate shapes for events and callbacks. BUTTON_TYPE counts up from CITY = 0 to
/// SECOND_MUSICPAGE = 8, so its numbers differ from EVENT_TYPE's; for example, FOOD is 1 but
/// EVENT_FOOD is 6.
/// </summary>
public enum BUTTON_TYPE
{
    CITY = 0, FOOD, AUTO_ANIMATION,CITY_INFO,FOOD_INFO, PERSON,REPLAY,SECOND_MEAN_TYPE,SECOND_MUSICPAGE
}

namespace NORTERIX {
    public enum EVENT_TYPE {
        None = 0,
        EVENT_UpdateFinish = 1,
        EVENT_LoadObjectFinish = 2,
        EVENT_PlayBottomFX = 3,

        /// <summary>
        /// Values are explicit, so order does not matter: EVENT_ANIMATION is 5 though listed after
        /// EVENT_FOOD = 6, and no member takes 7.
        /// </summary>
        EVENT_CITY = 4, EVENT_FOOD = 6, EVENT_ANIMATION = 5, 
        EVENT_CITYINFO=8,EVENT_FOODINFO=9,
        EVENT_REPLAY=10, EVENT_PERSON=11,
        SECOND_MUSICPAGE=21,
        SecondMean_TYPE_ONE = 12,
        /// <summary>
        /// ZERO sits at 20, above ONE–EIGHT at 12–19.
        /// </summary>
        SecondMean_TYPE_ZERO=20,
        SecondMean_TYPE_TWO=13,
        SecondMean_TYPE_THREE=14,
        SecondMean_TYPE_FOUR=15,
        SecondMean_TYPE_FIVE=16,
        SecondMean_TYPE_SIX=17,
        SecondMean_TYPE_SEVEN=18,
        SecondMean_TYPE_EIGHT=19,
}
    public delegate void MsgArg0();
    public delegate void MsgArg1(object obj);
    public delegate void MsgArg2(object obj);
}
public delegate void CallBack();
public delegate void CallBack<T>(T t);
public delegate void CallBack<T, V>(T t, V v);
public delegate void CallBack <T,V,U>(T t,V v,U u);
