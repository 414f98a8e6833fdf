-- Stand-in for SQL Server: the MyData node's database (upnode): UpNode's counter; imported TMP_n tables land here.
create table tables (name varchar(128), number serial);
-- SQL Server's scope_identity(): the number this session's last insert got
create function public.scope_identity() returns bigint language sql volatile as 'select lastval()';
insert into sysobjects (name, type) values ('tables', 'U');
