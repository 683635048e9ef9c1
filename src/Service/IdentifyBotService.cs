/*
 * Declares the single operation that stores a user's rgjc value for the weather system.
 */
namespace WELMETIA.Service
{
    public interface IdentifyBotService
    {
        //更新 天气系统 用户选中的比例权重
        int Update_Sky_rgjc(identifybotlist identifybotlist);

    }
}
