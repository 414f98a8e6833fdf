-- Stand-in for SQL Server: what every seeded PostgreSQL database shares (loaded before its own seed file).
create extension if not exists citext;
create schema if not exists dbo;
-- T-SQL's + on strings
create function public.tsql_cat(text, text) returns text language sql immutable as 'select $1 || $2';
create operator public.+ (leftarg = text, rightarg = text, function = public.tsql_cat);
-- SQL Server's catalog: sysobjects, sysindexes (rows), object_id(name)
create table sysobjects (id serial primary key, name citext, type char(2));
create table sysindexes (id int, indid int, rows int);
create function public.object_id(text) returns int language sql stable as 'select id from sysobjects where name = $1::citext';
-- INFORMATION_SCHEMA.Tables / Columns (the listener reads them here): public tables, case-insensitive names, T-SQL type names
create view dbo.is_tables as select table_catalog::text, table_schema::text, table_name::citext as table_name, table_type::text
	from information_schema.tables where table_schema = 'public';
create view dbo.is_columns as select table_schema::text, table_name::citext as table_name, column_name::citext as column_name, ordinal_position::int,
	case data_type::text when 'integer' then 'int' when 'double precision' then 'float' when 'character varying' then 'varchar'
		when 'timestamp without time zone' then 'datetime' when 'boolean' then 'bit' when 'citext' then 'varchar' else data_type::text end as data_type
	from information_schema.columns where table_schema = 'public';
-- deterministic numbers in [0,1) for the seeded positions: dbo.rnd(object number, draw)
create function dbo.rnd(i int, k int) returns float8 language sql immutable as
	$$ select ('x' || substr(md5(i || ':' || k), 1, 8))::bit(32)::bigint / 4294967296.0 $$;
-- the catalogue documentation tables of a SkyServer database
create table dbobjects (name citext, type char(1), description text, text text, rank int);
create table dbcolumns (tablename citext, name citext, unit text, ucd text, description text, rank int);
create table dbviewcols (viewname citext, parent citext);
create function dbo.fdoccolumnswithrank(t text) returns table(name citext, description text, rank int) language sql stable as
	$$ select name, description, rank from dbcolumns where tablename = t::citext $$;
create function dbo.unitvec(ra float8, de float8, out cx float8, out cy float8, out cz float8) language sql immutable as
	$$ select cos(radians(de)) * cos(radians(ra)), cos(radians(de)) * sin(radians(ra)), sin(radians(de)) $$;
