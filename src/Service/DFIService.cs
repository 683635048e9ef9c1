using System;

namespace WELMETIA.Service
{
    //DFI系统的服务接口
    public interface DFIService
    {
        //更新认知解译答案 - 文字
        int Update_Sky_RgjcAnswer_DFI(listInfo listinfo);
        //更新认知解译答案 - 图片
        int Update_WbrsEtc_RgjcAnswer_DFI(listInfo listinfo);

        //获取影视检测结果
        String getVideoCheck_DFI(string MusId);

        //更新认知解译答案 -伪装检测
        int Update_Pypt_RgjcAnswer_DFI(listInfo listinfo);
    }
}
