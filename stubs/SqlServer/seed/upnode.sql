-- Stand-in for SQL Server: the MyData node's database (upnode): UpNode's counter; imported TMP_n tables land here.
create table tables (name varchar(128), number serial);
insert into sysobjects (name, type) values ('tables', 'U');
