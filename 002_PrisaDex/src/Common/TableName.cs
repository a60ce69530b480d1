namespace PrisaDex.Common
{
    /// <summary>
    /// 数据库表名枚举
    /// 不到最终发布时候，不要调整此枚举的值，一旦调整，和以前统计数据的用户会出问题
    /// </summary>
    public enum TableName
    {
        /// <summary>
        /// These numbers are stored as-is with the data and its statistics, so an existing member's
        /// value must never change. A new table gets an unused number, and numbering gaps are
        /// allowed. Each value must be unique: two names on one number make them aliases, and
        /// ToString may then return either name.
        /// </summary>
        None = 0,

        #region 基本数据表1-99

        /// <summary>
        /// Values 1-99 are the basic tables. Skipped numbers such as 2 and 7 stay unused so that
        /// old rows are never misread as a new table.
        /// </summary>
        EmailNode = 1,          //站内邮件信件表
        LinkMan = 3,            //联系人
        EmailConfig = 4,        //邮箱设置
        SMSBase = 5,            //短信基础表
        MySMSBase = 6,          //自编辑短信资料
        BirthdayAutoBlessingTask = 8, //自动祝福任务
        BirthdayAutoBlessingNode = 9, //自动祝福子任务
        FestivalBlessingTask = 10,    //节日祝福
        FestivalBlessingList = 13,    //节日祝福列表
        Deal = 14,           //产品销售
        Team = 17,           //组织架构
        BirthdayTask = 18,   //生日祝福任务
        NetDisk = 19,        //网络硬盘
        PerCustomers = 21,   //公海客户
        WaitTaskComplete = 22,  //待办完成反馈
        ShareConfig = 23,       //交接设置

        #endregion

        #region 生成表

        /// <summary>
        /// Values from 25 up are generated tables. Their numbers continue past 99 to 133 without a
        /// break in meaning.
        /// </summary>
        Users = 25,                 //用户表的生成表
        CusExt = 26,                //客户拓展列表
        Knowledge = 27,             //知识分享
        Follow = 28,                //跟进记录
        Notepad = 31,               //记事本
        Fav = 32,                   //工作夹
        Diary = 33,                 //工作日志
        EmailQueueLog = 34,         //站内邮件队列历史
        AddressBook = 35,           //常用通讯录
        Apps = 36,                  //应用中心
        OrderNode = 37,             //订单
        Odds = 38,                  //机会
        Customers = 39,             //客户
        /// <summary>
        /// 3900 lies outside every region boundary used in this enum, so it cannot collide with the
        /// 3001-3011 or 6001+ blocks. Any new member must avoid 3900.
        /// </summary>
        Customers_search = 3900,    //客户搜索功能
        CusShare = 40,              //客户分享
        CusBirthday = 41,           //客户生日
        CusBirthdayWork = 42,       //祝福任务
        Complaints = 43,            //客诉
        UsersConfig = 44,           //用户配置
        Fees = 45,                  //回款
        SMSQueue = 46,              //短信发送队列
        LinkManExt = 47,            //联系人拓展字段
        SMSReply = 48,              //短信回复
        SMSNode = 49,               //短信发送记录
        ReChannel = 50,             //子渠道
        SMSBaseClass = 51,          //短信规划分类
        EmailQueue = 52,            //邮件发送队列
        WorkLog = 53,               //工作日志2
        WorkLogComment = 54,        //工作日志评论
        Notice = 55,                //公告
        CusBirthdayWorkList = 56,   //生日祝福任务列表
        /// <summary>
        /// The follow-up reminder text lives in its own table because of its length. Code that
        /// reads reminders must join through this value.
        /// </summary>
        TipsMessage = 57,           //写跟进提醒消息内容，因为内容长度问题单独建表
        WorkLogRange = 58,          //工作日志接受人员
        Feedback = 59,              //用户意见反馈
        InviteCode = 60,            //邀请码
        AgentUsers = 61,            //代理客户
        AgentOrder = 62,            //代理订单
        Message = 63,               //消息
        SystemLog = 64,             //系统日志
        DealCusTipsQueue = 65,      //新订单提醒队列表 增加任务查询效率用
        NoticeRead = 66,            //公告阅读记录
        LoginLog = 67,              //登陆日志
        WaitTask = 68,              //待办
        WaitTaskNode = 69,          //待办月历联动表
        Comment = 70,               //评论
        NetDiskFileNode = 71,       //网络硬盘写入子表
        Product = 72,               //产品
        InStock = 73,               //采购
        CommonBatchSelect = 74,     //业务类型批量修改字段
        TableMultiSelect = 75,      //多对多多选表
        DealProduct = 76,           //销售产品
        AutoPublicCustomers = 77,   //自动公海任务
        AutoPublicCustomersNode = 78,   //自动公海任务子表
        CusChangeUserNode = 79,     //客户转移历史记录表
        XMLFileBak = 80,            //备份的xml文件记录
        UploadFile = 81,            //报表上传文件
        InStockProduct = 82,        //采购产品表
        StockNode = 83,             //库存
        MobileSignIn = 84,          //移动端客户签到
        BackFunds = 85,             //退款
        Funds = 86,                 //付款
        MultipleInput = 87,         //多级下拉
        Check = 88,                 //CRM审批自定义区域
        CheckFlow = 89,     //审批流程
        CheckFlowTargetRange = 90,   //审批流程目标范围
        CheckFlowNode = 91,         //审批流程节点
        CheckFlowNodeUser = 92,     //审批流程节点审批人员
        CheckNode = 93,     //审批单
        CheckCCUser = 94,     //审批单抄送人员
        CheckLog = 95,     //审批日志
        DeleteLog = 96,           //删除记录日志
        CheckNodeWait = 97,      //审批单节点等待状态
        CheckUpdateLog = 98,     //审批修改已审批通过数据
        WaitTaskCCUser = 99,     //（待办或者待办审批节点）的抄送人员
        Location = 100,          //级联值
        /// <summary>
        /// Values 100 and up continue the generated-table run that began at 25. The 1-99 region
        /// comment above does not cover them.
        /// </summary>
        MessageContent = 101,    //消息内容超出昨晚，重新启用一个消息内容表
        BackFundsTemp = 102,     //退款临时表
        DealTemp = 103,          //销售订单临时表
        DealProductTemp = 104,   //销售订单产品临时表
        /// <summary>
        /// The Rec_ values 105-118 are recycle-bin copies of live tables. Each one pairs with a
        /// live table by name, not by any arithmetic on the number.
        /// </summary>
        Rec_Customers = 105,      //回收站的表
        Rec_LinkMan = 106,
        Rec_CusBirthday = 107,
        Rec_CusBirthdayWorkList = 108,
        Rec_CusExt = 109,
        Rec_MultipleInput = 110,
        Rec_Location = 111,
        Rec_NetDiskFileNode = 112,
        Rec_CommonBatchSelect = 113,
        Rec_TableMultiSelect = 114,
        Rec_Follow = 115,
        Rec_DealProduct = 116,
        Rec_Deal = 117,
        Rec_StockNode = 118,     //库存处理流水表
        LuceneCreateIndexQueue = 119,    //生成全文索引的文件表
        LuceneUpdateIndexQueue = 120,    //更新全文索引的文件表
        FeesInfo = 121,     //FeesInfo表
        SaleTarget = 122,     //销售目标
        SaleTargetNode = 123,     //销售目标子表
        ExportNode = 124,     //导出记录
        DeviceBindUser = 125,     //设备识别码获得的私有部署企业ID与用户邮箱的对应关系表
        Audio = 126,     //语音表
        ReFunds = 127,           //回款关联退款表
        WorkLogMarking = 128,//工作日志接受人员
        WaitTaskLog = 129,        //待办操作日志
        BusinessAssociation = 130,     //业务关联
        PhoneLog = 131,     //非空号码判断记录
        MobilePhoneCity = 132,     //手机号码归属地
        WaitTaskFlowLog = 133,        //待办流程节点操作日志  客户审批流程和流程待办都可以记录
        #endregion

        #region 生成表 (包含进销存表)


        #region 销售出库表
        /// <summary>
        /// 销售出库
        /// </summary>
        GoodsOut = 201,

        /// <summary>
        /// 销售出库临时表
        /// </summary>
        GoodsOutTemp = 202,

        /// <summary>
        /// 销售出库产品
        /// </summary>
        GoodsOutProduct = 203,

        /// <summary>
        /// 销售出库产品临时表
        /// </summary>
        GoodsOutProductTemp = 204,

        /// <summary>
        /// 产品锁定
        /// </summary>
        GoodsLock = 205,

        /// <summary>
        /// 采购入库
        /// </summary>
        GoodsIn = 206,

        /// <summary>
        /// 采购入库临时表
        /// </summary>
        GoodsInTemp = 207,

        /// <summary>
        /// 采购入库产品
        /// </summary>
        GoodsInProduct = 208,

        /// <summary>
        /// 采购入库产品临时表
        /// </summary>
        GoodsInProductTemp = 209,
        #endregion

        #region 采购发票

        /// <summary>
        /// 采购发票
        /// </summary>
        Invoice = 210,

        /// <summary>
        /// 采购发票临时表
        /// </summary>
        InvoiceTemp = 211,

        /// <summary>
        /// 结算提醒
        /// </summary>
        InvoicePrompt = 212,
        #endregion

        #region 供应商
        /// <summary>
        /// 供应商
        /// </summary>
        Supplier = 213,

        /// <summary>
        /// 供应商产品
        /// </summary>
        SupplierProduct = 214,

        /// <summary>
        /// 供应商关联表
        /// </summary>
        SupplierRelation = 215,

        /// <summary>
        /// 采购单
        /// </summary>
        Purchase = 216,

        /// <summary>
        /// 采购单临时表
        /// </summary>
        PurchaseTemp = 217,

        /// <summary>
        /// 采购单产品
        /// </summary>
        PurchaseProduct = 218,

        /// <summary>
        /// 采购单产品临时表
        /// </summary>
        PurchaseProductTemp = 219,

        /// <summary>
        /// 采购入库
        /// </summary>
        InStockSenior = 220,

        /// <summary>
        /// 采购入库产品
        /// </summary>
        InStockProductSenior = 221,

        /// <summary>
        /// 库存流水
        /// </summary>
        StockNodeSenior = 222,

        /// <summary>
        /// 进销存, 管易云同步队列任务
        /// </summary>
        SyncJob = 223,

        #endregion

        #region 新增直接出库
        /// <summary>
        /// Values 224-235 continue the 201-223 stock block with no gap. The next free value in this
        /// block is 236.
        /// </summary>
        DealGoodsOut = 224,
        DealGoodsOutTemp = 225,
        DealGoodsOutReceive = 226,
        DealGoodsOutLog = 227,

        /// <summary>
        /// 仓库管理
        /// </summary>
        Warehouse = 228,

        /// <summary>
        /// 仓库管理产品
        /// </summary>
        WarehouseProduct = 229,

        /// <summary>
        /// 其他出库
        /// </summary>
        OutStock = 230,

        /// <summary>
        /// 其他出库产品
        /// </summary>
        OutStockProduct = 231,

        /// <summary>
        /// 产品调拨
        /// </summary>
        Allocate = 232,

        /// <summary>
        /// 产品调拨，调拨产品
        /// </summary>
        AllocateProduct = 233,

        /// <summary>
        /// 盘点
        /// </summary>
        Inventory = 234,

        /// <summary>
        /// 盘点产品
        /// </summary>
        InventoryProduct = 235,
        #endregion

        #endregion

        #region 后台HTTP预留表

        /// <summary>
        /// Values 301-302 are reserved for the background HTTP program, and the work tables
        /// continue from 303.
        /// </summary>
        OrderNo = 301,    //自动SQLDB.exe程序生成的订单号
        TriggerTable = 302,     //触发器

        #endregion

        #region 工作表
        /// <summary>
        /// Values 303-336 form a contiguous work-table block. Because 337 follows directly, new
        /// work tables must not reuse any number in 303-336.
        /// </summary>
        WorkList = 303,     //移动办公
        WorkListNode = 304,     //移动办公结点
        WorkListCCUser = 305,   //移动办公抄送人员
        WorkListLog = 306,      //移动办公日志
        WorkListUpdateLog = 307,    //移动办公修改日志
        WorkListEnd = 308,      //移动办公结束表
        WorkListNodeDefined = 309,
        PubFlow = 310,          //审批流
        PubFlowType = 311,      //审批流程类型
        PubFlowNode = 312,      //审批流节点
        PubFlowTargetRange = 313,  //审批流需要应用的目标范围 指定部门/人员
        PubFlowNodeUser = 314,    //审批流审批人员
        AddressManage = 315,    //客户地址管理表
        ModifyLog = 316,        //修改记录
        FocusData = 317,        //关注的数据
        WorkListNodeLog = 318,  //工作单节点操作日志
        GrantPower = 319,      //授权
        PerformanceGoals = 320,    //绩效目标
        BackPlan = 321,             //回款计划
        BackPlanTemp = 322,         //回款计划临时表
        BackPlanDelay = 323,        //回款计划顺延表
        BackPlan_OperationLog = 324,    //回款计划操作日志
        RelationCustomers=325,    //关联客户表
        ReadRecord = 326,       //阅读数据记录表
        Offer = 327,    //报价单
        OfferTemp = 328,    //报价单临时表
        OfferProduct = 329,     //报价单产品
        OfferProductTemp = 330, //报价单产品临时表
        OfferLog = 331,         //报价单日志操作
        CheckTableLog = 332,    //制定报打印修改日志
        TeamOnTrial = 333,       //成员试用表
        DealGoodsOutProduct = 334,//销售出库产品子表，出库产品不受销售产品数量限制
        Manage = 335,  //考勤管理表
        WorkListNodePause = 336,        //移动办公暂停表，工作流程新增暂停功能
        #endregion

        #region 电子合同专用表 1001-1100
        /// <summary>
        /// The contract block is labelled 1001-1100, but only 1001-1011 and 1100 belong to it. The
        /// numbers 1012-1098 in between are taken by the registration tables further down. 1003 is
        /// skipped.
        /// </summary>
        ContractSignature = 1001,//电子合同
        ContractRecord = 1002,//电子合同签署记录
        ContractSignatureUpdateLog = 1004,// 电子合同修改记录
        FlowNode = 1005,               //合同审批流节点
        FlowNodeLog = 1006,           //合同审批流操作记录
        FlowCCUser = 1007,            //合同抄送人员记录
        FlowLog = 1008,               //合同审批通知日志
        FlowNodeDefined = 1009,        //合同审批流固定节点
        ContractTemplate = 1010,      //合同模板
        ContractVersion=1011,   //合同版本
        ContractSignatureProduct = 1100,//电子合同产品
        #endregion

        #region 独立写入库表1101-1200
        /// <summary>
        /// The 1101-1200 block holds independently written tables. 1104 is the highest value used
        /// so far.
        /// </summary>
        MiniprogramShare = 1101,//  小程序跟踪记录
        MiniprogramShareView = 1102,// 小程序跟踪内容浏览记录表
        MiniProgramUserInfo = 1103,//  微信小程序用户信息
        AutoRunLucene = 1104,
        #endregion

        #region 重要新注册数据表
        /// <summary>
        /// These values, 1012-1098, sit numerically inside the contract range even though they are
        /// declared here. A new contract table therefore cannot simply take the next number after
        /// 1011.
        /// </summary>
        TipsQueue = 1012,              //跟进提醒临时表
        RankingList = 1013,             //排名表
        DynamicsLog = 1014,             //动态表
        TabConfigBackUp = 1015,         //自定义标签备份
        KeyboardCallRecoard = 1016,     //键盘呼叫记录
        RouteDic = 1017,                //路由(客户→客户联系人)
        RouteLog = 1018,                //路由(联系人→客户→客户联系人)日志
        ChatMsg = 1019,                 //聊天消息记录
        LuceneCustomers = 1020,         //全文检索客户临时表
        ImportLog = 1021,               //导入日志表
        CusFlow = 1022,                 //客户审批流
        CusFlowNode = 1023,             //客户审批流节点
        CusFlowNodeUser = 1024,         //客户审批流审批人员
        CusFlowNodeDefined = 1025,      //客户审批流固定节点
        CusFlowNodeLog = 1026,          //客户审批流操作日志
        CusFlowNodeAllLog = 1027,       //客户审批流节点流转记录
        JoinUserCustomers = 1028,       //互相加销售的客户关系表
        LuceneLead = 1029,              //全文检索线索临时表

        /// <summary>
        /// WorkCircle at 1030 and the values after it continue the same run without gaps up to
        /// SelfCreateModule55 at 1098.
        /// </summary>
        WorkCircle = 1030,              //工作圈

        /// <summary>
        /// KeFu and KeFuRobot share the sequence. Inserting a table here would shift nothing,
        /// because every value is written out explicitly.
        /// </summary>
        KeFu = 1031,                        //客服设置
        KeFuRobot = 1032,                   //客服语料设置

        //征集单
        Questionnaire = 1033,               //征集单
        /// <summary>
        /// The questionnaire tables take 1033-1036. Their names are used as they stand, so renaming
        /// one changes its string form but not its stored number.
        /// </summary>
        QuestionnaireQuestion = 1034,       //问题
        QuestionnaireOption = 1035,         //选项
        QuestionnaireTokenResult = 1036,    //Token回答记录

        //微信表
        QyWeChatCompanySetting = 1037,      //企业信息表
        /// <summary>
        /// The WeChat tables take 1037-1042, with 1042 holding data used to remove duplicate
        /// external contacts.
        /// </summary>
        QyWeChatUser = 1038,                //成员信息表
        QyWeChatExternalContact = 1039,     //外部联系人表
        QyWeChatMsg = 1040,                 //消息记录表
        QyWeChatExternalContactUser = 1041, //客户对应成员表

        QyWeChatImportData = 1042,          //用于保存外部联系人去重的数据

        /// <summary>
        /// The self-built modules are split across 56 tables, numbered 1043 to 1098, so that no
        /// single table grows too large to load. SelfCreateModuleN = 1043 + N; for example,
        /// SelfCreateModule10 is 1053 and SelfCreateModule55 is 1098.
        /// </summary>
        SelfCreateModule = 1043,         //自建模块
        /// <summary>
        /// SelfCreateModule1 begins the numbered series at 1044. The trailing comments that repeat
        /// "1" do not reflect the index; the names and values do.
        /// </summary>
        SelfCreateModule1 = 1044,         //自建模块1          避免数据增加太多单表无法完全加载
        SelfCreateModule2 = 1045,         //自建模块1   
        SelfCreateModule3 = 1046,         //自建模块1   
        SelfCreateModule4 = 1047,         //自建模块1   
        SelfCreateModule5 = 1048,         //自建模块1   
        SelfCreateModule6 = 1049,         //自建模块1   
        SelfCreateModule7 = 1050,         //自建模块1   
        SelfCreateModule8 = 1051,         //自建模块1   
        SelfCreateModule9 = 1052,         //自建模块1   
        SelfCreateModule10 = 1053,         //自建模块1   
        SelfCreateModule11 = 1054,         //自建模块1 
        SelfCreateModule12 = 1055,         //自建模块1   
        SelfCreateModule13 = 1056,         //自建模块1  
        SelfCreateModule14 = 1057,         //自建模块1   
        SelfCreateModule15 = 1058,         //自建模块1   
        SelfCreateModule16 = 1059,         //自建模块1   
        SelfCreateModule17 = 1060,         //自建模块1   
        SelfCreateModule18 = 1061,         //自建模块1   
        SelfCreateModule19 = 1062,         //自建模块1   
        SelfCreateModule20 = 1063,         //自建模块1 
        SelfCreateModule21 = 1064,         //自建模块1   
        SelfCreateModule22 = 1065,         //自建模块1 
        SelfCreateModule23 = 1066,         //自建模块1   
        SelfCreateModule24 = 1067,         //自建模块1   
        SelfCreateModule25 = 1068,         //自建模块1   
        SelfCreateModule26 = 1069,         //自建模块1   
        SelfCreateModule27 = 1070,         //自建模块1   
        SelfCreateModule28 = 1071,         //自建模块1   
        SelfCreateModule29 = 1072,         //自建模块1 
        SelfCreateModule30 = 1073,         //自建模块1   
        SelfCreateModule31 = 1074,         //自建模块1   
        SelfCreateModule32 = 1075,         //自建模块1
        SelfCreateModule33 = 1076,         //自建模块1   
        SelfCreateModule34 = 1077,         //自建模块1   
        SelfCreateModule35 = 1078,         //自建模块1   
        SelfCreateModule36 = 1079,         //自建模块1   
        SelfCreateModule37 = 1080,         //自建模块1   
        SelfCreateModule38 = 1081,         //自建模块1   
        SelfCreateModule39 = 1082,         //自建模块1 
        SelfCreateModule40 = 1083,         //自建模块1   
        SelfCreateModule41 = 1084,         //自建模块1 
        SelfCreateModule42 = 1085,         //自建模块1   
        SelfCreateModule43 = 1086,         //自建模块1   
        SelfCreateModule44 = 1087,         //自建模块1   
        SelfCreateModule45 = 1088,         //自建模块1   
        SelfCreateModule46 = 1089,         //自建模块1   
        SelfCreateModule47 = 1090,         //自建模块1   
        SelfCreateModule48 = 1091,         //自建模块1   
        SelfCreateModule49 = 1092,         //自建模块1 
        SelfCreateModule50 = 1093,         //自建模块1   
        SelfCreateModule51 = 1094,         //自建模块1 
        SelfCreateModule52 = 1095,         //自建模块1   
        SelfCreateModule53 = 1096,         //自建模块1   
        SelfCreateModule54 = 1097,         //自建模块1   
        /// <summary>
        /// 1098 is the last value before ContractSignatureProduct at 1100. Only 1099 is left free
        /// in this stretch.
        /// </summary>
        SelfCreateModule55 = 1098,         //自建模块1 
        #endregion

        #region 业务表

        /// <summary>
        /// 发票申请
        /// </summary>
        InvoiceApply = 2000,

        /// <summary>
        /// 发票申请关联销售出库单
        /// </summary>
        InvoiceApplyRelation = 2001,

        /// <summary>
        /// 发票管理
        /// </summary>
        InvoiceManage = 2002,

        /// <summary>
        /// 发票申请操作日志
        /// </summary>
        InvoiceApplyLog = 2003,

        /// <summary>
        /// 发票关联表
        /// </summary>
        InvoiceRelation = 2004,

        /// <summary>
        /// 工资
        /// </summary>
        Salary = 2005,

        /// <summary>
        /// 工资栏目
        /// </summary>
        SalaryColumn = 2006,

        /// <summary>
        /// 工资计算
        /// </summary>
        SalaryCalculation = 2007,

        /// <summary>
        /// 工资计算存储目标范围表
        /// </summary>
        SalaryCalculationTargetRange = 2008,

        /// <summary>
        /// 工资数据表，计算工资后数据存储在此
        /// </summary>
        SalaryData = 2009,

        /// <summary>
        /// 工资统计
        /// </summary>
        SalaryStatic = 2010,

        /// <summary>
        /// 工资统计目标范围
        /// </summary>
        SalaryStaticTargetRange = 2011,

        /// <summary>
        /// 个人工资设置表
        /// </summary>
        SalarySet = 2012,

        /// <summary>
        /// 个人工资设置目标范围
        /// </summary>
        SalarySetTargetRange = 2013,

        /// <summary>
        /// 工资显示人员
        /// </summary>
        SalaryUsers = 2014,

        /// <summary>
        /// 发票日志表
        /// </summary>
        InvoiceLog = 2015,

        /// <summary>
        /// 序列号
        /// </summary>
        Serial = 2016,

        /// <summary>
        /// 退款退回表
        /// </summary>
        ReFundsRelationBack = 2017,

        /// <summary>
        /// 采购退货产品
        /// </summary>
        ReFundsRelatedList = 2018,

        /// <summary>
        /// 采购入库产品采购单列表关联表
        /// </summary>
        GoodsInProductRelatedList = 2019,

        /// <summary>
        /// 原材料清单
        /// </summary>
        Materiel = 2020,

        /// <summary>
        /// 生产清单
        /// </summary>
        Production = 2021,

        /// <summary>
        /// 原材料清单原材料关联表
        /// </summary>
        MaterielMaterielProduct = 2022,

        /// <summary>
        /// 原材料清单生产关联表
        /// </summary>
        MaterielProductionProduct = 2023,

        /// <summary>
        /// 生产清单原材料关联表
        /// </summary>
        ProductionMaterielProduct = 2024,

        /// <summary>
        /// 生产清单生产关联表
        /// </summary>
        ProductionProductionProduct = 2025,

        /// <summary>
        /// 规格表
        /// </summary>
        Specs = 2026,

        /// <summary>
        /// 规格值表
        /// </summary>
        SpecsValue = 2027,

        /// <summary>
        /// 产品规格关联表
        /// </summary>
        ProductSpecs = 2028,

        /// <summary>
        /// 产品规格快照表
        /// </summary>
        ProductSpecsInfo = 2029,

        /// <summary>
        /// 订单作废退货关联表
        /// </summary>
        OutCancelContinueProduct = 2030,

        /// <summary>
        /// 规格产品排序表
        /// </summary>
        SpecsProductSort = 2031,

        /// <summary>
        /// 订单直降查询记录表
        /// </summary>
        StockQuery = 2032,

        /// <summary>
        /// 产品单位基础表
        /// </summary>
        ProductUnit = 2033,

        /// <summary>
        /// 产品规格设置内容子子表
        /// </summary>
        ProductSpecsSettingNode = 2034,

        /// <summary>
        /// 产品规格设置错误内容子表
        /// </summary>
        ProductSpecsSettingErrorNode = 2035,

        /// <summary>
        /// 业绩达成
        /// </summary>
        DistributeAchievement = 2036,

        /// <summary>
        /// 组装拆卸表
        /// </summary>
        Assembling = 2037,

        /// <summary>
        /// 组装拆卸原材料关联表
        /// </summary>
        AssemblingMaterielProduct = 2038,

        /// <summary>
        /// 组装拆卸生产关联表
        /// </summary>
        AssemblingProductionProduct = 2039,

        /// <summary>
        /// 库存盘点初始化信息导入成功表
        /// </summary>
        StockCountInitSettingNode = 2040,

        /// <summary>
        /// 库存盘点初始化信息导入错误表
        /// </summary>
        StockCountInitSettingErrorNode = 2041,

        /// <summary>
        /// 维修换货申请表
        /// </summary>
        RepairExchangeApply = 2042,

        /// <summary>
        /// 维修换货表
        /// </summary>
        RepairExchange = 2043,

        /// <summary>
        /// 维修换货申请操作日志表
        /// </summary>
        RepairExchangeApplyLog = 2044,

        /// <summary>
        /// 维修换货操作日志表
        /// </summary>
        RepairExchangeLog = 2045,

        /// <summary>
        /// 维修换货申请产品表
        /// </summary>
        RepairExchangeApplyProduct = 2046,

        /// <summary>
        /// 维修换货申请产品配件表
        /// </summary>
        RepairExchangeApplyFittingsProduct = 2047,

        /// <summary>
        /// 维修换货产品表
        /// </summary>
        RepairExchangeProduct = 2048,

        /// <summary>
        /// 维修换货产品配件表
        /// </summary>
        RepairExchangeFittingsProduct = 2049,

        /// <summary>
        /// 产品批次表
        /// </summary>
        ProductBatch = 2050,

        /// <summary>
        /// 产品批次锁定表
        /// </summary>
        ProductBatchLock = 2051,

        /// <summary>
        /// 销售出库产品批次关联表
        /// </summary>
        GoodsOutProductBatch = 2052,

        /// <summary>
        /// 销售出库产品批次关联临时表
        /// </summary>
        GoodsOutProductBatchTemp = 2053,

        /// <summary>
        /// 销售订单产品批次关联表
        /// </summary>
        DealProductBatch = 2054,

        /// <summary>
        /// 销售订单产品批次关联零时表
        /// </summary>
        DealProductBatchTemp = 2055,

        /// <summary>
        /// 采购入库产品批次关联表
        /// </summary>
        GoodsInProductBatch = 2056,

        /// <summary>
        /// 采购入库产品批次关联临时表
        /// </summary>
        GoodsInProductBatchTemp = 2057,

        /// <summary>
        /// 采购订单产品批次关联表
        /// </summary>
        PurchaseProductBatch = 2058,

        /// <summary>
        /// 采购订单产品批次关联零时表
        /// </summary>
        PurchaseProductBatchTemp = 2059,

        /// <summary>
        /// 采购入库产品批次关联表
        /// </summary>
        InStockProductBatchSenior = 2060,

        /// <summary>
        /// 其他出库产品批次关联表
        /// </summary>
        OutStockProductBatch = 2061,

        /// <summary>
        /// 产品调拨批次关联表
        /// </summary>
        AllocateProductBatch = 2062,

        /// <summary>
        /// 组装表原材料批次关联表
        /// </summary>
        AssemblingMaterielProductBatch = 2063,

        /// <summary>
        /// 组装表生产批次关联表
        /// </summary>
        AssemblingProductionProductBatch = 2064,

        /// <summary>
        /// 生产清单原材料批次关联表
        /// </summary>
        ProductionMaterielProductBatch = 2065,

        /// <summary>
        /// 生产清单生产批次关联表
        /// </summary>
        ProductionProductionProductBatch = 2066,

        /// <summary>
        /// 维修换货产品批次表
        /// </summary>
        RepairExchangeProductBatch = 2067,

        /// <summary>
        /// 维修换货出库产品批次表
        /// </summary>
        RepairExchangeProductBatchOut = 2068,

        /// <summary>
        /// 维修换货配件产品批次表
        /// </summary>
        RepairExchangeFittingsProductBatch = 2069,

        /// <summary>
        /// 采购退货批次表
        /// </summary>
        PurchaseReturnProductBatch = 2070,

        /// <summary>
        /// ERP用户自定义产品批次提醒表
        /// </summary>
        ProductBatchRemind = 2071,

        /// <summary>
        /// 进销存仓库管理员信息生成表
        /// </summary>
        WarehouseProductBatch = 2072,

        /// <summary>
        /// 产品库存预警生成表
        /// </summary>
        ProductStockWarning = 2073,

        /// <summary>
        /// 产品库存预警设置表
        /// </summary>
        ProductStockWarningSetting = 2074,

        /// <summary>
        /// 产品库存预警设置生成表
        /// </summary>
        ProductStockWarningSettingNode = 2075,

        /// <summary>
        /// 仓库产品库存预警设置表
        /// </summary>
        WarehouseProductStockWarningSetting = 2076,

        /// <summary>
        /// 仓库产品库存预警设置生成表
        /// </summary>
        WarehouseProductStockWarningSettingNode = 2077,

        /// <summary>
        /// 产品分类表
        /// </summary>
        ProductSort = 2078,

        /// <summary>
        /// 仓库人员业务生成表
        /// </summary>
        WarehousePowerUser = 2079,

        /// <summary>
        /// 进销存，外币，汇率表
        /// </summary>
        CurrencyExchangeRate = 2080,

        /// <summary>
        /// 进销存，价格策略，基础表
        /// </summary>
        StrategyPrice = 2081,

        /// <summary>
        /// 价格策略产品设置生成表
        /// </summary>
        StrategyPriceSettingNode = 2082,

        /// <summary>
        /// 价格策略产品设置错误生成表
        /// </summary>
        StrategyPriceSettingErrorNode = 2083,

        /// <summary>
        /// 价格策略产生设置目标范围表
        /// </summary>
        ProductTargetRange = 2084,

        /// <summary>
        /// 价格策略产生设置目标范围表
        /// </summary>
        ProductTargetRangeSettingNode = 2085,

        /// <summary>
        /// 产品批次选择表
        /// </summary>
        ProductBatchChoose = 2086,

        /// <summary>
        /// 关键节点表
        /// </summary>
        KeyNode = 2087,

        /// <summary>
        /// 成员邀请记录表
        /// </summary>
        InviteMember = 2088,

        /// <summary>
        /// 数据转移日志基础表
        /// </summary>
        DataTransferLog = 2089,

        /// <summary>
        /// 供应商价格策略分配表
        /// </summary>
        SupplierTargetRange = 2090,

        /// <summary>
        /// 产品同步日志生成表
        /// </summary>
        ProductSyncToShoppingMallNode = 2091,

        /// <summary>
        /// 商城登陆地址表
        /// </summary>
        ShoppingMallUrl = 2092,

        /// <summary>
        /// 供应商关联商城表
        /// </summary>
        SupplierShoppingMall = 2093,

        /// <summary>
        /// 商城参数表
        /// </summary>
        MessageParam = 2094,

        /// <summary>
        /// 互联发票信息
        /// </summary>
        InvoiceManage_Interconnection = 2095,

        /// <summary>
        /// 商品信息商品关联商城表
        /// </summary>
        ShoppingMallProductRelation = 2096,

        /// <summary>
        /// 商城同步产品表
        /// </summary>
        ShoppingMallProduct = 2097,

        /// <summary>
        /// 商城交易订单
        /// </summary>
        ShoppingMallDeal = 2098,

        /// <summary>
        /// 进销存商城设置
        /// </summary>
        ShoppingMallSetting = 2099,

        /// <summary>
        /// 商城产品价格策略绑定信息
        /// </summary>
        ShoppingMallStrategyPrice = 2100,

        /// <summary>
        /// 商城资金账户
        /// </summary>
        ShoppingMallCapitalAccount = 2101,

        /// <summary>
        /// 商城数据转移日志基础表
        /// </summary>
        DataTransferLogDetail = 2102,

        /// <summary>
        /// 商城表
        /// </summary>
        ShoppingMallList = 2103,

        /// <summary>
        /// 销售核销表
        /// </summary>
        WriteOff = 2104,

        /// <summary>
        /// 销售核销产品
        /// </summary>
        WriteOffProduct = 2105,

        /// <summary>
        /// 销售订单核销产品
        /// </summary>
        WriteOffProduct_Deal = 2106,

        /// <summary>
        /// 客户核销产品
        /// </summary>
        CusWriteOffProduct = 2107,
        /// <summary>
        /// 销售订单核销金额
        /// </summary>
		WriteOffAmount_Deal = 2108,
        /// <summary>
        /// 不同单据配置下一单类型初始化标记
        /// </summary>
		NextTaskModule = 2109,
        /// <summary>
        /// 不同单据配置下一单类型初始化标记
        /// </summary>
        NextTaskModuleNode = 2110,
        /// <summary>
        /// 不同单据配置下一单类型初始化标记
        /// </summary>
        NextTaskModuleTargetRange = 2111,
        /// <summary>
        /// 采购计划表
        /// </summary>
        PurchasePlan = 2112,

        /// <summary>
        /// 采购计划产品表
        /// </summary>
        PurchasePlanProduct = 2113,
        /// <summary>
        /// 采购计划临时表
        /// </summary>
        PurchasePlanTemp = 2114,

        /// <summary>
        /// 采购计划产品临时表
        /// </summary>
        PurchasePlanProductTemp = 2115,
        /// <summary>
        /// 采购计划日志
        /// </summary>
        PurchasePlanLog = 2116,
        /// <summary>
        /// 自定义流程条件表
        /// </summary>
        PubFlowNodeCondition = 2117,
        /// <summary>
        /// 自定义节点执行表
        /// </summary>
        PubFlowNodeExecute = 2118,
        /// <summary>
        /// 自定义节点执行人员表
        /// </summary>
        PubFlowNodeExecuteUser = 2119,
        /// <summary>
        /// 项目客户信息表
        /// </summary>
        ProjectAutoCus = 2120,
        /// <summary>
        /// 供应商可见项目
        /// </summary>
        SupplierRelationProject = 2121,
        /// <summary>
        /// 项目供应商
        /// </summary>
        ProjectAutoSup = 2122,
        /// <summary>
        /// 加权平均成本法材料成本价记录表
        /// </summary>
        WeightedAverageProductCostLog = 2123,
        /// <summary>
        /// 加权平均成本法网格列成本价记录表
        /// </summary>
        WeightedAverageProductSpecsCostLog = 2124,
        /// <summary>
        /// 加权平均成本法余额变动表
        /// </summary>
        AmountLog = 2125,
        /// <summary>
        /// 材料总成本
        /// </summary>
        TotalCostPriceLog = 2126,
        /// <summary>
        /// 临时发货产品表
        /// </summary>
        DealGoodsOutProductTemp = 2127,
        /// <summary>
        /// 业务流程需求分发设置表
        /// </summary>
        FlowDistribute = 2128,
        /// <summary>
        /// 采购计划草稿表
        /// </summary>
        PurchasePlanDraft = 2129,
        /// <summary>
        /// 销售订单发起发货草稿表
        /// </summary>
        DealGoodsOutDraft = 2130,

        /// <summary>
        /// 采购计划产品表草稿
        /// </summary>
        PurchasePlanProductDraft = 2131,

        /// <summary>
        /// 销售订单发起发货产品草稿表
        /// </summary>
        DealGoodsOutProductDraft = 2132,
        /// <summary>
        ///  销售订单发起发货产品对应批次表
        /// </summary>
        DealGoodsOutProductBatch = 2133,
        /// <summary>
        ///  产品生产后，更改销售价格
        /// </summary>
        DealProductPriceBackUp = 2135,
        /// <summary>
        /// 当有业务单导致库存变为负数时，后面新单据创建保存不提示超卖
        /// </summary>
        ProductIgnoreStock = 2136,
        /// <summary>
        /// 销售出库单开票后发票详情
        /// </summary>
        InvoiceProduct = 2137,
        #endregion

        #region  5000-5799财务
        /// <summary>
        ///  付款记录
        /// </summary>
        PayRecord = 5000,
        /// <summary>
        /// 收票记录
        /// </summary>
        ReceivedInvoices = 5001,
        /// <summary>
        /// 收票关联表
        /// </summary>
        ReceivedInvoicesRelation = 5002,
        /// <summary>
        /// 收款记录
        /// </summary>
        Deposit = 5003,
        /// <summary>
        ///   付款记录临时表
        /// </summary>
        PayRecordTemp = 5004,
        /// <summary>
        /// 编辑记录
        /// </summary>
        ListEditLog = 5005,
        /// <summary>
        /// 采购退单
        /// </summary>
        PurchaseReturn = 5006,
        /// <summary>
        /// 采购退单产品
        /// </summary>
        PurchaseReturnProduct = 5007,
        /// <summary>
        /// 采购入库产品退单关联表(产品退货关联出库单)
        /// </summary>
        PurchaseReturnProductRelatedList = 5008,
        /// <summary>
        /// 线索
        /// </summary>
        Lead = 5009,
        /// <summary>
        ///  采购退单采购金额关联表
        /// </summary>
        PurchaseReturnPurchaseAmountRelatedList = 5010,
        /// <summary>
        /// 付款计划
        /// </summary>
        PayPlan = 5011,
        /// <summary>
        /// 付款计划操作日志
        /// </summary>
        PayPlan_OperationLog = 5012,
        /// <summary>
        /// 付款计划顺延表
        /// </summary>
        PayPlanDelay = 5013,
        /// <summary>
        /// 自动公海任务（线索）
        /// </summary>
        AutoPublicLead = 5014,
        /// <summary>
        /// 自动公海任务（线索）子表
        /// </summary>
        AutoPublicLeadNode = 5015,
        /// <summary>
        /// 批量删除任务主表
        /// </summary>
        BatchDeleteTask = 5016,
        /// <summary>
        /// 批量删除任务子表
        /// </summary>
        BatchDeleteTaskNode = 5017,
        /// <summary>
        /// 批量删除任务历史表
        /// </summary>
        BatchDeleteTaskHistory = 5018,
        /// <summary>
        /// 退款临时表
        /// </summary>
        ReFundsTemp = 5019,
        /// <summary>
        /// 退款退回临时表
        /// </summary>
        ReFundsRelationBackTemp = 5020,
        /// <summary>
        /// 开启服务开关的企业表
        /// </summary>
        OpenAPIEnabledCompany = 5021,
        /// <summary>
        /// 客户积分表
        /// </summary>
        CustomersPoints = 5022,
        /// <summary>
        /// 客户积分表
        /// </summary>
        Recycle2DeleteLog = 5023,
        /// <summary>
        /// 回款计划发票关联
        /// </summary>
        BackPlanDetail = 5024,
        /// <summary>
        /// 回款计划发票关联临时表
        /// </summary>
        BackPlanDetailTemp = 5025,
        /// <summary>
        /// 退款计划发票关联
        /// </summary>
        BackFundsDetail = 5026,
        /// <summary>
        /// 退款计划发票关联临时表
        /// </summary>
        BackFundsDetailTemp = 5027,
        /// <summary>
        /// 退款退回与发票信息关联表
        /// </summary>
        ReFundsRelationBackDetail = 5028,
        /// <summary>
        /// 付款计划与发票信息关联
        /// </summary>
        PayPlanDetail = 5029,
        /// <summary>
        /// 付款记录与发票信息关联
        /// </summary>
        PayRecordDetail = 5030,
        /// <summary>
        /// 付款记录临时表详情
        /// </summary>
        PayRecordDetailTemp = 5031,
        /// <summary>
        /// 收款记录临时表详情
        /// </summary>
        DepositTemp = 5032,
        /// <summary>
        /// 账户中心表
        /// </summary>
        CapitalAccount = 5033,
        /// <summary>
        /// 账户中心流水
        /// </summary>
        CapitalAccountJournal = 5034,
        /// <summary>
        /// 通用标签表
        /// </summary>
        CustomersTag = 5035,
        /// <summary>
        /// 通用标签关联表
        /// </summary>
        CustomersToTag = 5036,
        /// <summary>
        /// 业务类型标签表
        /// </summary>
        DealTag = 5037,
        /// <summary>
        /// 业务类型标签关联表
        /// </summary>
        DealToTag = 5038,
        /// <summary>
        /// 财务类型标签表
        /// </summary>
        BackFundsTag = 5039,
        /// <summary>
        /// 财务类型标签关联表
        /// </summary>
        BackFundsToTag = 5040,
        /// <summary>
        /// 产品标签表
        /// </summary>
        ProductTag = 5041,
        /// <summary>
        ///  产品标签关联表
        /// </summary>
        ProductToTag = 5042,
        /// <summary>
        /// 批量修改工作流（流程审批、流程变更）
        /// </summary>
        CustomModify = 5043,
        /// <summary>
        /// 批量修改工作流执行表
        /// </summary>
        CustomModifyExecLog = 5044,
        /// <summary>
        /// 客户签约人联系方式
        /// </summary>
        CusSignatory = 5045,
        /// <summary>
        /// 业务操作审批金额锁定
        /// </summary>
        BizLock = 5046,
        /// <summary>
        /// 询价单
        /// </summary>
        Inquiry = 5047,
        /// <summary>
        /// 询价单产品
        /// </summary>
        InquiryProduct = 5048,
        /// <summary>
        /// 询价单操作记录
        /// </summary>
        InquiryLog = 5049,
        /// <summary>
        /// 采购日志详情
        /// </summary>
        PurchaseLog = 5050,
        /// <summary>
        /// 供应商投诉详情表
        /// </summary>
        ComplaintsMsg = 5051,
        /// <summary>
        /// 供应商反馈表
        /// </summary>
        SupplierFeedback = 5052,
        /// <summary>
        /// 供应商反馈详情表
        /// </summary>
        SupplierFeedbackMsg = 5053,
        /// <summary>
        /// 呼出队列表
        /// </summary>
        CallOutQueue = 5054,
        /// <summary>
        /// 呼出历史表
        /// </summary>
        CallOutQueueHistory = 5055,
        /// <summary>
        /// 采购合同
        /// </summary>
        PurchaseContract = 5056,
        /// <summary>
        /// 采购合同产品
        /// </summary>
        PurchaseContractProduct = 5057,
        /// <summary>
        /// 采购合同修改日志
        /// </summary>
        PurchaseContractUpdateLog = 5058,
        /// <summary>
        /// 采购合同模板
        /// </summary>
        PurchaseContractTemplate = 5059,
        /// <summary>
        /// 采购合同版本
        /// </summary>
        PurchaseContractVersion = 5060,
        /// <summary>
        /// 合同共享人访问记录表
        /// </summary>
        ContractSignatureShareViewLog = 5061,
        /// <summary>
        /// 审批流与新任务节点下一个节点负责人
        /// </summary>
        WorkListNextExcuteUser = 5062,
        /// <summary>
        /// 客户单据明细表自定义设置
        /// </summary>
        TableCustomDetail = 5063,
        /// <summary>
        /// 跨模块引用报表
        /// </summary>
        CrossModuleReport = 5064,
        /// <summary>
        /// 图片文件自建模块
        /// </summary>
        ImageOrFile = 5065,
        /// <summary>
        /// 图片文件自建模块
        /// </summary>
        ImageOrFileNode = 5066,
        /// <summary>
        /// 智能触发器
        /// </summary>
        SmartTrigger = 5067,
        /// <summary>
        /// 时间区间内进度统计
        /// </summary>
        TimeReport = 5068,
        /// <summary>
        /// 共享查看记录表
        /// </summary>
        ShareViewLog = 5069,
        /// <summary>
        /// 共享索引表
        /// </summary>
        Share2Index = 5070,
        /// <summary>
        /// 销售业绩产品名称统计表
        /// </summary>
        ProductNameReport = 5071,
        /// <summary>
        /// 销售业绩产品分类统计表
        /// </summary>
        ProductSortReport = 5072,
        /// <summary>
        /// 销售业绩产品规格统计表
        /// </summary>
        ProductSpecsReport = 5073,
        /// <summary>
        /// 销售业绩时间统计表
        /// </summary>
        ProductTimeReport = 5074,
        /// <summary>
        /// 用户应收账款信息
        /// </summary>
        AccountReceivable = 5075,
        /// <summary>
        /// 用户收款记录详情明细表
        /// </summary>
        DepositDetail = 5076,
        /// <summary>
        /// 用户收款记录详情明细临时表
        /// </summary>
        DepositDetailTemp = 5077,
        /// <summary>
        /// 客诉客户无新增，无编辑，无新建跟进记录客诉表
        /// 请勿轻易修改本表的枚举值
        /// </summary>
        ComplaintsAutoClose = 5078,
        /// <summary>
        /// 自定义流程
        /// </summary>
        PubFlowExecute = 5079,
        /// <summary>
        /// 预约服务
        /// </summary>
        BookingService = 5080,
        /// <summary>
        /// 打印模板
        /// </summary>
        PrintTemplate = 5081,
        /// <summary>
        /// 文件模板
        /// </summary>
        FileTemplate = 5082,
        /// <summary>
        /// 文件模板目标范围
        /// </summary>
        FileTemplateTargetRange = 5083,

        /// <summary>
        /// 契约锁合同
        /// </summary>
        QiyuesuoContract = 5509,
        #endregion
        #region 业务扩展模块(100个模块)

        /// <summary>
        /// 业务扩展模块
        /// </summary>
        Form_ExtData = 3001,

        /// <summary>
        /// 业务扩展模块
        /// </summary>
        Form_ExtDataGather = 3002,

        /// <summary>
        /// SaleFlow and the members after it take 3003-3011, directly following Form_ExtData at
        /// 3001 and Form_ExtDataGather at 3002. The next free value here is 3012.
        /// </summary>
        SaleFlow = 3003,
        SaleFlowStage = 3004,
        SaleFlowStep = 3005,
        FeesInfoTemp = 3006,
        InvoiceBill = 3007,
        InvoiceBillRecord = 3008,
        CustomerRelationProject = 3009,
        QRCodeRecord = 3010,
        InviteUser = 3011,

        /// <summary>
        /// 考勤管理
        /// </summary>
        Attendance = 6001,

        /// <summary>
        /// 项目
        /// </summary>
        Project = 6002,

        /// <summary>
        /// 项目成员
        /// </summary>
        ProjectParticipant = 6100,
        /// <summary>
        /// 任务工时
        /// </summary>
        Class = 6101,
        /// <summary>
        /// 项目成员
        /// </summary>
        ProjectStepTemplate = 6102,

        /// <summary>
        /// 项目文档
        /// </summary>
        ProjectFile = 6103,
        /// <summary>
        /// 项目
        /// </summary>
        ProjectDynamic = 6104,
        /// <summary>
        /// 项目行内评论
        /// </summary>
        ProjectFollow = 6105,
        /// <summary>
        /// 日志签到设置表
        /// </summary>
        BookSet = 6003,

        /// <summary>
        /// 工作日志6列表
        /// </summary>
        WorkLogTask = 6004,
        /// <summary>
        /// 工作日志子任务6列表
        /// </summary>
        WorkLogTaskNode = 6005,
        /// <summary>
        /// 工作日志记录
        /// </summary>
        WorkLogRecord = 6006,
        /// <summary>
        /// 附近拓客
        /// </summary>
        NearByCus = 6007,
        /// <summary>
        /// 机会产品表
        /// </summary>
        OddsProduct = 6008,
        /// <summary>
        /// 报表->进销存->库存流水查询->批次列
        /// </summary>
        StockNodeSeniorReport = 6009,

        /// <summary>
        /// 报表->采购报表
        /// </summary>
        PurchaseReport = 6010,

        /// <summary>
        /// 回仓客户表
        /// </summary>
        CustomersTemp = 6011,

        /// <summary>
        /// 自建临时模块
        /// </summary>
        SelfCreateModuleTemp = 6012,

        /// <summary>
        /// 线上付款退款
        /// </summary>
        BackFundsOnline = 6013,

        /// <summary>
        /// 线上付款
        /// </summary>
        FeesOnline = 6014,

        /// <summary>
        /// 线上付款
        /// </summary>
        PaymentOnline = 6015,

        /// <summary>
        /// 双向回调主账号maxid
        /// </summary>
        CallPipieUsers = 6016,

        /// <summary>
        /// 双向回调主账号密钥
        /// </summary>
        CallPipieUserKey = 6017,


        /// <summary>
        /// 云话者通话记录表
        /// </summary>
        CallBill = 6018,
        
        /// <summary>
        /// 企业信息
        /// </summary>
        Enterprise = 6019,

        /// <summary>
        /// 员工信息
        /// </summary>
        Employees = 7000,
        /// <summary>
        /// 物流订单
        /// </summary>
        LogisticsOrder = 8000,
        #endregion
        #region 报表
        /// <summary>
        /// 拓展字段
        /// </summary>
        ExpandCustom = 8001,
        /// <summary>
        /// 回款统计
        /// </summary>
        FeesDetail = 8002,
        /// <summary>
        /// 客户复购率表
        /// </summary>
        CustomerRepurchaseRate = 8003,
        /// <summary>
        /// 产品复购率表
        /// </summary>
        ProductRepurchaseRate = 8004,
        /// <summary>
        /// 客户转化率
        /// </summary>
        CusConversion = 8005,
        /// <summary>
        /// 对账单
        /// </summary>
        Reconciliations = 8006,
        /// <summary>
        /// 首页数据统计
        /// </summary>
        HomeReport = 8007,
        /// <summary>
        /// 供应商联系人表
        /// </summary>
        SupplierLinkMan = 8008,
        /// <summary>
        /// 坏账分析表
        /// </summary>
        BadDebt = 8009,
        /// <summary>
        /// 客户转化统计表（时间报表）
        /// </summary>
        CustomerConverStatisticsTimeReport = 8020,
        /// <summary>
        /// 客户转化统计表（排名报表）
        /// </summary>
        CustomerConverStatisticsRankReport = 8021,
        /// <summary>
        /// 移动办公审批统计表（时间报表）
        /// </summary>
        WorkListStatisticsTimeReport = 8022,
        /// <summary>
        /// 移动办公审批统计表（排名报表）
        /// </summary>
        WorkListStatisticsRankReport = 8023,
        /// <summary>
        /// 待办任务统计表（时间报表）
        /// </summary>
        TaskStatisticsTimeReport = 8024,
        /// <summary>
        /// 待办任务统计表（排名报表）
        /// </summary>
        TaskStatisticsRankReport = 8025,
        /// <summary>
        /// 机会转化统计表（漏斗报表）
        /// </summary>
        OddsConverStatisticsFunnelReport = 8026,
        /// <summary>
        /// 机会转化统计表（时间报表）
        /// </summary>
        OddsConverStatisticsTimeReport = 8027,
        /// <summary>
        /// 机会转化统计表（排名报表）
        /// </summary>
        OddsConverStatisticsRankReport = 8028,
        /// <summary>
        /// 客户跟进统计表（时间报表）
        /// </summary>
        FollowCusStatisticsTimeReport = 8029,
        /// <summary>
        /// 客户跟进统计表（排名报表）
        /// </summary>
        FollowCusStatisticsRankReport = 8030,
        /// <summary>
        /// 销售复购客户统计表（时间报表）
        /// </summary>
        RepurchaseCustomersStatisticsReport = 8031,
        /// <summary>
        /// 销售复购客户统计表（排名报表）
        /// </summary>
        RepurchaseCustomersStatisticsRankReport = 8032,
        /// <summary>
        /// 销售复购产品统计表（时间报表）
        /// </summary>
        RepurchaseProductStatisticsReport = 8033,
        /// <summary>
        /// 销售复购产品统计表（排名报表）
        /// </summary>
        RepurchaseProductStatisticsRankReport = 8034,
        /// <summary>
        /// 客户时间统计表
        /// </summary>
        CustomTimeStatisticsReport = 8035,
        /// <summary>
        /// 客户分类统计表
        /// </summary>
        CustomClassStatisticsReport = 8036,
        /// <summary>
        /// 客户增长统计表
        /// </summary>
        CustomGrowthStatisticsReport = 8037,
        /// <summary>
        /// 回款计划统计表
        /// </summary>
        BackPlanStatisticsReport = 8038,
        /// <summary>
        /// 客户排名统计表
        /// </summary>
        CustomRankStatisticsReport = 8039,
        /// <summary>
        /// 对比统计表
        /// </summary>
        CompareStatisticsReport = 8040,
        /// <summary>
        /// 单据统计表
        /// </summary>
        TableTotalStatisticsReport = 8041,
        /// <summary>
        /// 资金统计表
        /// </summary>
        BusinessTotalStatisticsReport = 8042,
        /// <summary>
        /// 毛利率统计表
        /// </summary>
        ProfitRateStatisticsReport = 8043,
        /// <summary>
        /// 绩效目标统计表
        /// </summary>
        PerformanceGoalsStatisticsReport = 8044,
        /// <summary>
        /// 客户跨模块引用统计表
        /// </summary>
        CrossModuleCusReport = 8045,
        /// <summary>
        /// 产品跨模块引用统计表
        /// </summary>
        CrossModuleProductReport = 8046,
        #endregion

        #region 3.45号直接需求新建表

        /// <summary>
        /// The 9000 block holds the newer tables. Values run from 9000 to 9024 and then jump to the
        /// 9100-9104 group below.
        /// </summary>
        Role_OperationLog = 9000, //角色操作记录日志表-管理员才能看到

        /*免费版-功能屏蔽需求开发*/
        AutoChangeUser = 9001,              // 自动调配表
        /*免费版-功能屏蔽需求开发*/

        QyWeChatBindLog = 9002,             //企业微信绑定操作记录表
        /// <summary>
        /// The marketing-related tables take 9003-9010 here, and 9012-9018 further down.
        /// </summary>
        MarketingLog = 9003,                //营销体系功能的操作记录
        WebSiteList = 9004,                 //营销-网站-网站列表
        ECard = 9005,                       //营销-名片-名片列表
        QyWeChatAuthorize = 9006,           //企业微信授权记录
        QyWeChatMiniSetting = 9007,         //企业微信小程序配置信息
        QyWeChatLicenseOrder = 9008,        //企业微信授权订单表
        QyWeChatLicenseActiveCode = 9009,   //企业微信激活码表
        QyWeChatLicenseActiveUser = 9010,   //企业微信激活激活记录表

        /// <summary>
        /// 审批流节点转化表
        /// </summary>
        CheckFlowNodeCondition = 9011,
        /// <summary>
        /// 三合一后才推出的两个模块-商城
        /// </summary>
        ShoppingMall = 9012,                //营销-商城
        /// <summary>
        /// WebSite and Activity follow ShoppingMall at 9012 in sequence. Their matching log tables
        /// sit at 9101 and 9102.
        /// </summary>
        WebSite = 9013,                     //营销-网站
        Activity = 9014,                    //营销-活动
        /// <summary>
        /// 内容库
        /// </summary>
        MarketingArticle = 9015,
        /// <summary>
        /// 营销海报
        /// </summary>
        MarketingPoster = 9016,
        /// <summary>
        /// 营销报表
        /// </summary>
        MarketingReport = 9017,
        /// <summary>
        /// 营销宣传册
        /// </summary>
        MarketingBrochure = 9018,
        /// <summary>
        /// 9019-9024 continue the block after the marketing values. 9025-9099 are unused so far,
        /// which keeps them clear of 9100.
        /// </summary>
        BackPlanLinkBackFunds = 9019,        //回款计划关联退款
        /// <summary>
        /// 查重客户手机号
        /// </summary>
        CustomersSrc2Mobile = 9020,
        /// <summary>
        /// 图片文件不正常数量统计
        /// </summary>
        ImageOrFileDelete = 9021,
        /// <summary>
        /// 网盘编辑历史
        /// </summary>
        NetDiskEditHistory = 9022,
        /// <summary>
        /// 营销任务
        /// </summary>
        MarketingTask = 9023,        
        /// <summary>
        /// 本地硬盘
        /// </summary>
        LocalDiskPath = 9024,


        #region 登录域名-TableName.CusWebsite  (如果TableName自增列修改时注意这个蛋疼的域名是否需要修改，因为域名自增，短链接都会失效)
        /// <summary>
        /// 商城
        /// </summary>
        MarketingLogShop = 9100,
        /// <summary>
        /// 网站
        /// </summary>
        MarketingLogWebSite = 9101,
        /// <summary>
        /// 活动
        /// </summary>
        MarketingLogActivity = 9102,
        /// <summary>
        /// 名片
        /// </summary>
        MarketingLogECard = 9103,
        /// <summary>
        /// 营销
        /// </summary>
        Marketing = 9104,
        #endregion
        #endregion


        #region Wiki文档
        /// <summary>
        /// From 10001 upward, each feature takes its own small band: 10001, 10010-10014, 10020,
        /// 10030-10047.
        /// </summary>
        WikiDocument = 10001,//文档表
        #endregion

        #region 采购退货管理
        /// <summary>
        /// Declaration order has no effect on values. 10013 is listed before 10012 here, and 10011
        /// is not used at all.
        /// </summary>
        PurchaseRefund = 10010,//采购退货表
        /// <summary>
        /// PurchaseRefundPayRecordList keeps 10013 even though it is declared second, because
        /// stored rows already carry that number.
        /// </summary>
        PurchaseRefundPayRecordList = 10013,//采购退款记录子表
        PurchaseRefundPurchaseAmountRelatedList = 10012,//采购退货关联采购金额
        PurchaseRefundRelationPurchasePayRecord = 10014,//采购退款关联退款记录
        #endregion
        #region 思维导图
        /// <summary>
        /// 10020 stands alone for its feature, which leaves 10021-10029 unused.
        /// </summary>
        ShareMap = 10020,              //思维导图
        #endregion

        #region 便签
        /// <summary>
        /// 10030 is followed directly by 10031 in the supplier-funds block, so this band has no
        /// spare number.
        /// </summary>
        StickyNote = 10030,//便签表
        #endregion

        #region 供应商资金管理
        /// <summary>
        /// The supplier-funds values 10031-10039 are contiguous, and the prepayment-detail values
        /// continue at 10040-10041.
        /// </summary>
        ReFundsDetail = 10031,//供应商退款-发票明细
        ReFundsDetailTemp = 10032,//供应商退款-发票明细 临时表

        /// <summary>
        /// PrePayment and its Temp partner sit next to each other, as every main/Temp pair in this
        /// block does.
        /// </summary>
        PrePayment = 10033,//供应商预付款账户
        PrePaymentTemp = 10034,//供应商预付款账户 临时表

        /// <summary>
        /// SupplierCapitalAccount and AccountPayable take 10035 and 10036.
        /// </summary>
        SupplierCapitalAccount = 10035,//供应商资金账户表
        AccountPayable = 10036,//账户应付款

        /// <summary>
        /// 10037 links a payment plan to payment records and must stay distinct from PayPlanDetail
        /// at 5029.
        /// </summary>
        PayPlanLinkPayRecord = 10037,//付款计划关联付款记录

        /// <summary>
        /// 10038 and 10039 close the supplier-funds band. The report value follows at 10042.
        /// </summary>
        SupplierAmountLog = 10038,//供应商资金账户修改记录表
        PayRecordApply = 10039,//供应商付款申请表

        #endregion
        #region 供应商预付款管理-对应【付款管理】
        /// <summary>
        /// 10040-10041 pair the invoice link with its temporary table.
        /// </summary>
        PrePaymentDetail = 10040,    //付款管理发票信息关联
        PrePaymentDetailTemp = 10041,//付款管理发票信息关联-临时表
        #endregion
        #region 统计报表
        /// <summary>
        /// DealProductReport's trailing name comment does not match the member name. The member
        /// name and the value 10042 are what get stored.
        /// </summary>
        DealProductReport = 10042,//SalesPerformance
        #endregion
        #region 开放API
        /// <summary>
        /// 10043-10044 are the open-API log tables, separate from OpenAPIEnabledCompany at 5021.
        /// </summary>
        APIDutyUserAllocatedQuantityLog = 10043,//OpenAPILog
        APIDutyUserAllocatedLog = 10044,//DutyUserAllocatedLog
        #endregion
        #region 定时任务处理
        /// <summary>
        /// Scheduled tasks take 10045 and 10046. 10047 is used by FeesDetailTemp below, so the next
        /// free value in this band is 10048.
        /// </summary>
        SchedulerTask = 10045,//定时任务
        SchedulerTaskLog = 10046,//定时任务执行日志
        #endregion

        #region 回款临时表-因为BaseTable中的auditstate字段类型为tinyint类型，无法快速迁移数据
        /// <summary>
        /// 回款临时表
        /// </summary>
        FeesDetailTemp = 10047,
        #endregion


        #region 生产版生产

        /// <summary>
        /// BOM清单
        /// </summary>
        BomList = 12000,

        /// <summary>
        /// BOM清单成品子表
        /// </summary>
        BomListProduct = 12001,

        /// <summary>
        /// BOM清单原料子表
        /// </summary>
        BomListBomProduct = 12002,

        /// <summary>
        /// 生产任务
        /// </summary>
        ProduceTask = 12010,

        /// <summary>
        /// 生产任务生成子表
        /// </summary>
        ProduceTaskProduct = 12011,

        /// <summary>
        /// 生产任务BOM子表
        /// </summary>
        ProduceTaskBomProduct = 12012,


        /// <summary>
        /// 生产任务草稿
        /// </summary>
        ProduceTaskDraft = 12013,

        /// <summary>
        /// 生产任务草稿生成子表
        /// </summary>
        ProduceTaskProductDraft = 12014,

        /// <summary>
        /// 生产任务草稿BOM子表
        /// </summary>
        ProduceTaskBomProductDraft = 12015,

        /// <summary>
        /// 生产任务工单
        /// </summary>
        ProduceOrder = 12020,

        /// <summary>
        /// 生产任务工单子表
        /// </summary>
        ProduceOrderProduct = 12021,

        /// <summary>
        /// 领料单
        /// </summary>
        PickList = 12030,

        /// <summary>
        /// 领料单子表
        /// </summary>
        PickListProduct = 12031,
        #endregion

        #region 财务总账
        /// <summary>
        /// 账套表
        /// </summary>
        AccountSet = 12051,

        /// <summary>
        /// 会计科目
        /// </summary>
        AccountSubject = 12052,

        /// <summary>
        /// 凭证字
        /// </summary>
        VoucherWord = 12053,

        /// <summary>
        /// 记账凭证表
        /// </summary>
        VoucherList = 12054,

        /// <summary>
        /// 记账凭证详情表
        /// </summary>
        VoucherListDetail = 12055,

        /// <summary>
        /// 收支类型
        /// </summary>
        IEType = 12056,

        /// <summary>
        /// 资金账户
        /// </summary>
        FundAccount = 12057,

        /// <summary>
        /// 报表公式
        /// </summary>
        ReportFormula = 12058,
        /// <summary>
        /// 固定资产
        /// </summary>
        FixedAssets = 12059,

        /// <summary>
        /// 固定资产类型
        /// </summary>
        FixedAssetsType = 12060,

        /// <summary>
        /// 固定资产记录
        /// </summary>
        FixedAssetsRecord = 12061,

        /// <summary>
        /// 期末结账
        /// </summary>
        CheckOut = 12120,

        /// <summary>
        /// 会计账簿
        /// </summary>
        AccountBook = 12121,

        /// <summary>
        /// 科目余额
        /// </summary>
        SubjectBalance = 12122,

        /// <summary>
        /// 辅助核算下的客户往来
        /// </summary>
        AssitAccountCustomer = 12123,

        /// <summary>
        /// 供应商往来
        /// </summary>
        AssitAccountSupplier = 12124,

        /// <summary>
        /// 员工往来
        /// </summary>
        AssitAccountStaff = 12125,

        /// <summary>
        /// 业务账
        /// </summary>
        BusinessAccount = 12126,

        /// <summary>
        /// 发票抄账明细
        /// </summary>
        FinanceInvoice = 12127,

        /// <summary>
        /// 发票抄账明细
        /// </summary>
        FinanceInvoiceDetail = 12128,

        /// <summary>
        /// 凭证模板
        /// </summary>
        VoucherTemplate = 12129,

        /// <summary>
        /// 业务抄账临时表
        /// </summary>
        FinanceVoucherTemp = 12130,

        #endregion

        #region 生产制造

        /// <summary>
        /// 生产工序
        /// </summary>
        ProdProcess = 13010,

        /// <summary>
        /// 生产工序详细列表
        /// </summary>
        ProdProcessDetail = 13011,

        /// <summary>
        /// 生产线路
        /// </summary>
        ProdLine = 13020,

        /// <summary>
        /// 生产线路工序列表
        /// </summary>
        ProdLineProcess = 13021,

        /// <summary>
        /// 生产计划
        /// </summary>
        ProdPlan = 13030,

        /// <summary>
        /// 生产计划产品列表
        /// </summary>
        ProdPlanProduct = 13031,
        #endregion
        /// <summary>
        /// 批量数据快速录入保存数据缓存表
        /// </summary>
        FastInput = 13032,

        /// <summary>
        /// 网盘权限
        /// </summary>
        NetDiskAuthority = 13036,

        /// <summary>
        ///网盘日志
        /// </summary>
        NetDiskOperateLog = 13037,
        #region "任务类型"
        /// <summary>
        /// WaitTaskGroup at 13033 is declared after 13036-13037 but takes the slot between
        /// FastInput at 13032 and those two, leaving 13034-13035 unused.
        /// </summary>
        WaitTaskGroup = 13033,
        #endregion

        #region 用户扩展表
        /// <summary>
        /// The user-extension tables take 13040-13041 and 13050, the highest value in the enum. The
        /// underlying type is int, so there is ample room above it.
        /// </summary>
        UsersExpand = 13040,
        /// <summary>
        /// UsersLogs at 13041 sits directly after UsersExpand. 13042-13049 are free.
        /// </summary>
        UsersLogs = 13041,
        /// <summary>
        /// Skipping to 13050 leaves room for more user tables in 13042-13049 without renumbering
        /// anything.
        /// </summary>
        HomeDashbordCustTable = 13050,
        #endregion
    }
}
