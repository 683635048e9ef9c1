-- WELMETIA database: every table and column that the program's SQL uses.
-- Plain T-SQL; the SQL Server stand-in in stubs/SqlServer builds its database from this file.

CREATE TABLE WELMETIA_User (
    UserId int IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(50),
    TelePhone nvarchar(20),
    Email nvarchar(100),
    PassWord nvarchar(100),
    Role int
);

CREATE TABLE tb_userinfo (
    UserId int PRIMARY KEY,
    UserName nvarchar(50),
    Email nvarchar(100),
    RegPhone nvarchar(20),
    Telephone nvarchar(20),
    registerTime nvarchar(30),
    jihuostate int,
    Role int,
    BotTag nvarchar(10),
    warnning nvarchar(10),
    isBot nvarchar(10),
    rgjc nvarchar(10)
);

CREATE TABLE tb_Dynamic (
    DynamicId int PRIMARY KEY,
    ReleaseTime datetime,
    Contents nvarchar(max),
    check_flag nvarchar(10),
    rgjc_answer nvarchar(10),
    Fakedetec_model int,
    Fakedetec_annotation1 nvarchar(10),
    UserId int,
    Tag int
);

CREATE TABLE tb_DynamicShare (
    DynamicId int,
    ShareUrl nvarchar(500),
    ShareTitle nvarchar(500)
);

CREATE TABLE tb_DynamicLike (
    DynamicId int,
    UserId int
);

CREATE TABLE tb_DynamicComment (
    DynamicId int,
    UserId int
);

CREATE TABLE tb_Friend (
    UserID int
);

CREATE TABLE Image_Text_Check (
    id int PRIMARY KEY,
    release_source nvarchar(50),
    release_time datetime,
    check_flag nvarchar(10),
    original_link nvarchar(500),
    content_check nvarchar(max),
    rgjc_answer nvarchar(10),
    Fakedetec_model int,
    Fakedetec_annotation1 nvarchar(10)
);

CREATE TABLE WELMETIA_FakeInfo (
    Id int PRIMARY KEY,
    Fabu_Source nvarchar(50),
    Fabu_Time datetime,
    Fake_Url nvarchar(500),
    Fake_Content nvarchar(max),
    Fake_Flag int,
    rgjc_answer nvarchar(10),
    Fakedetec_model int,
    Fakedetec_annotation1 nvarchar(10)
);

CREATE TABLE [chuanbo$$] (
    id int,
    active float,
    isCross int,
    level int,
    notice float
);

CREATE TABLE [output_data$$] (
    ID int,
    predict_score float,
    predict_result int
);

CREATE TABLE tb_MusicInfo (
    MusId int PRIMARY KEY,
    MusName nvarchar(200),
    updatetime2 datetime,
    SecondId int,
    video_check nvarchar(10),
    Source nvarchar(500)
);

CREATE TABLE tb_SecondInfo (
    SecondId int PRIMARY KEY,
    SecondName nvarchar(50)
);

CREATE TABLE tb_Mus_User (
    MusId int,
    UserId int,
    Type int
);

CREATE TABLE tb_Word_Social (
    keyword nvarchar(50),
    wordTime datetime
);

CREATE TABLE SNSGversion (
    version nvarchar(20),
    update_time datetime
);

-- the version that Setting's version check compares against
INSERT INTO SNSGversion (version, update_time) VALUES ('1.0.0', '2026-01-01 00:00:00');
