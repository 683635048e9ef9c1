using System;
using System.Collections.Generic;

namespace WELMETIA.Service
{
    //天气系统的服务接口
    public interface WordImgService
    {
        //更新认知解译答案 - 文字
        int Update_Sky_RgjcAnswer(listInfo listinfo);
        //更新认知解译答案 - 图片
        int Update_WbrsEtc_RgjcAnswer(listInfo listinfo);

        //获取影视检测结果
        String getVideoCheck(string MusId);

        //获取关键词列表
        List<string> getKeyWordsList();
    }
}
