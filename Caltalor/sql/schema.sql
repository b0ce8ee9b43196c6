-- Caltalor schema (SQL Server), with the rows the program needs to start.
CREATE TABLE [authority] (
    [id]    varchar(10)   NOT NULL PRIMARY KEY,
    [name]  nvarchar(50)  NOT NULL
);

CREATE TABLE [user] (
    [id]           int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [user_id]      nvarchar(100)  NOT NULL,          -- login name
    [user_name]    nvarchar(100)  NULL,
    [password]     nvarchar(100)  NOT NULL,
    [authority_id] varchar(10)    NOT NULL,          -- '0' admin, '1' user, '2' guest
    [mail]         nvarchar(100)  NULL,
    [description]  nvarchar(1000) NULL
);

CREATE TABLE [category] (
    [id]        int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name]      nvarchar(200) NOT NULL,
    [parent_id] int           NOT NULL,              -- 0 = root row (id 1), 1 = top level
    [sort_no]   int           NOT NULL DEFAULT 0
);

CREATE TABLE [category_privilege] (                 -- user may not post into category
    [id]          int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [user_id]     int NOT NULL,
    [category_id] int NOT NULL
);

CREATE TABLE [message] (
    [id]               int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [category_id]      int            NOT NULL,
    [user_id]          int            NOT NULL,
    [title]            nvarchar(1000) NOT NULL,
    [content]          nvarchar(max)  NOT NULL,
    [comment_flag]     char(1)        NOT NULL DEFAULT '1',
    [track_back_flag]  char(1)        NOT NULL DEFAULT '1',
    [ping_id]          int            NULL,
    [draft_flag]       char(1)        NOT NULL DEFAULT '0',
    [comment_count]    int            NOT NULL DEFAULT 0,
    [track_back_count] int            NOT NULL DEFAULT 0,
    [reader_count]     int            NOT NULL DEFAULT 0,
    [expire_date]      datetime       NULL,
    [kizi_date]        datetime       NULL,
    [create_date]      datetime       NOT NULL DEFAULT getdate(),
    [update_date]      datetime       NULL
);

CREATE TABLE [comment] (
    [id]               int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [message_id]       int            NOT NULL,
    [actor]            nvarchar(1000) NOT NULL,
    [email]            nvarchar(100)  NULL,
    [url]              nvarchar(1000) NULL,
    [content]          nvarchar(max)  NOT NULL,
    [ip]               nvarchar(50)   NULL,
    [browser_flatform] nvarchar(1000) NULL,
    [status]           char(1)        NOT NULL,      -- '1' public, '0' private
    [create_date]      datetime       NOT NULL DEFAULT getdate(),
    [update_date]      datetime       NULL
);

CREATE TABLE [track_back] (
    [id]          int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [message_id]  int            NOT NULL,
    [title]       nvarchar(1000) NOT NULL,
    [excerpt]     nvarchar(max)  NOT NULL,
    [url]         nvarchar(1000) NOT NULL,
    [blog_name]   nvarchar(255)  NOT NULL,
    [sent_ip]     nvarchar(50)   NOT NULL,
    [create_date] datetime       NOT NULL,
    [update_date] datetime       NULL
);

CREATE TABLE [log] (
    [id]            int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [message_id]    int           NOT NULL,
    [ip_address]    nvarchar(100) NULL,
    [computer_name] nvarchar(255) NULL,
    [description]   nvarchar(255) NULL,
    [create_date]   datetime      NOT NULL
);

CREATE TABLE [configure] (
    [id]           int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [weblog_name]  nvarchar(50)   NOT NULL,
    [description]  nvarchar(1000) NOT NULL,
    [comment_flag] char(1)        NOT NULL,
    [max_item]     int            NULL,
    [template_id]  int            NOT NULL
);

CREATE TABLE [template] (
    [id]        int           NOT NULL PRIMARY KEY,
    [name]      nvarchar(100) NOT NULL DEFAULT N'',
    [html_file] nvarchar(255) NOT NULL,
    [css_file]  nvarchar(255) NOT NULL
);

CREATE TABLE [ping] (
    [id]   int           NOT NULL PRIMARY KEY,
    [name] nvarchar(100) NULL,
    [url]  nvarchar(255) NULL
);

CREATE TABLE [file_upload] (
    [id]          int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [file_name]   nvarchar(255) NOT NULL,
    [file_size]   varchar(20)   NOT NULL,
    [upload_date] varchar(30)   NOT NULL,
    [upload_path] nvarchar(500) NOT NULL
);

SET IDENTITY_INSERT [category] ON;
INSERT INTO [category] (id, name, parent_id, sort_no) VALUES (1, N'未分類', 0, 0);
SET IDENTITY_INSERT [category] OFF;

INSERT INTO [template] (id, name, html_file, css_file) VALUES (1, N'default', N'default.html', N'default.css');

SET IDENTITY_INSERT [configure] ON;
INSERT INTO [configure] (id, weblog_name, description, comment_flag, max_item, template_id)
VALUES (1, N'Caltalor', N'', '1', 10, 1);
SET IDENTITY_INSERT [configure] OFF;

INSERT INTO [authority] (id, name) VALUES ('0', N'システム管理者');
INSERT INTO [authority] (id, name) VALUES ('1', N'一般投稿者');
INSERT INTO [authority] (id, name) VALUES ('2', N'ゲスト投稿者');

-- The administrator: login admin, password admin (compared as stored, UserData.DoSignIn).
INSERT INTO [user] (user_id, user_name, password, authority_id, mail, description)
VALUES (N'admin', N'admin', N'admin', '0', N'admin@example.com', N'');
