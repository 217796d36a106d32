-- ExamDB: the tables and columns that the SQL of SqlServerHelp and RegStu names.
create table student (stid varchar(50), stname varchar(50), tel varchar(50), pwd varchar(64), email varchar(100), sex varchar(10), sid varchar(50), sname varchar(50));
create table groupinfo (gid varchar(50), sid varchar(50), vtype varchar(10), grouptype int);
create table teacher (tid varchar(50), tname varchar(50), Pwd varchar(50));
create table tb_student (StudentNum varchar(50), StudentPwd varchar(50));
create table tb_Admin (AdminNum varchar(50), AdminPwd varchar(50));
