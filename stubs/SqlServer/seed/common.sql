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
	$$ select name, description, rank from dbcolumns where tablename = t::citext
		or tablename in (select parent from dbviewcols where viewname = t::citext) $$;
create function dbo.unitvec(ra float8, de float8, out cx float8, out cy float8, out cz float8) language sql immutable as
	$$ select cos(radians(de)) * cos(radians(ra)), cos(radians(de)) * sin(radians(ra)), sin(radians(de)) $$;

-- over the view photoobjall that each seed makes
set check_function_bodies = off;
create function dbo.fgetnearbyobjeq(ra float8, de float8, r float8) returns table(objid bigint, cx float8, cy float8, cz float8, type int, distance float8)
	language sql stable as $$
	select * from (select p.objid, p.cx, p.cy, p.cz, p.type, degrees(2 * asin(least(1, sqrt((p.cx - u.cx)^2 + (p.cy - u.cy)^2 + (p.cz - u.cz)^2) / 2))) * 60 as d
		from photoobjall p, dbo.unitvec($1, $2) u) q where d < $3 order by d $$;
create function dbo.fiaufromeq(ra float8, de float8) returns text language sql stable as $$
	select case current_database() when 'twomass' then '2MASS J' else 'SDSS J' end || to_char(floor(h), 'FM00') || to_char(floor(mod(h * 60, 60)), 'FM00') || to_char(floor(mod(h * 3600, 60) * 100) / 100, 'FM00.00')
		|| case when $2 < 0 then '-' else '+' end
		|| to_char(floor(d), 'FM00') || to_char(floor(mod(d * 60, 60)), 'FM00') || to_char(floor(mod(d * 3600, 60) * 10) / 10, 'FM00.0')
	from (select ($1 / 15)::numeric as h, abs($2)::numeric as d) t $$;
-- chi-square match of #upload against the node's objects (photoobjall): r in arcsec, w = 1/sigma^2 (radians), kept when chisq < eps
create function dbo.spgetmatch(r float8, w float8, eps float8) returns table(pk int, id bigint, chisq float8, a float8, ax float8, ay float8, az float8)
	language plpgsql as $$
#variable_conflict use_column
begin
	return query select * from (select m.pk, m.objid, 2 * (m.a - sqrt(m.ax * m.ax + m.ay * m.ay + m.az * m.az)) as chisq, m.a, m.ax, m.ay, m.az
		from (select u.pk::int as pk, p.objid, u.xmatch_a + $2 as a, u.xmatch_ax + $2 * p.cx as ax, u.xmatch_ay + $2 * p.cy as ay, u.xmatch_az + $2 * p.cz as az
			from "#upload" u, photoobjall p,
				lateral (select sqrt(u.xmatch_ax^2 + u.xmatch_ay^2 + u.xmatch_az^2) as l) q
			where q.l > 0 and (p.cx - u.xmatch_ax / q.l)^2 + (p.cy - u.xmatch_ay / q.l)^2 + (p.cz - u.xmatch_az / q.l)^2 < (radians($1 / 3600))^2) m) c
		where c.chisq < $3;
end $$;
