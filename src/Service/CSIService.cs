using System;

namespace WELMETIA.Service
{
    //天气系统的服务接口
    public interface CSIService
    {
        //更新认知解译答案 - 文字
        int Update_Sky_RgjcAnswer(listInfo listinfo);
        //更新认知解译答案 - 图片
        int Update_WbrsEtc_RgjcAnswer(listInfo listinfo);

        //获取影视检测结果
        String getVideoCheck(string MusId);

        //更新认知解译答案 -伪装检测
        int Update_Pypt_RgjcAnswer(listInfo listinfo);
    }
}
