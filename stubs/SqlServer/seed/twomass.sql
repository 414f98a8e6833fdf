-- Stand-in for SQL Server: the second node's database (twomass). Counterparts of the even-numbered SDSS objects of
-- bestdr1.sql (same generator) within 0.05-0.25 arcsec, and 20 objects 10 arcsec away from any (n = 1, 11, 21, ...).
create table twomass (objid bigint primary key, ra float8, dec float8, cx float8, cy float8, cz float8, j_m float8, h_m float8, k_m float8);
insert into twomass
	select 1100000000 + n, ra2, dec2, (dbo.unitvec(ra2, dec2)).*, 14 + 3 * dbo.rnd(n, 9), 13.6 + 3 * dbo.rnd(n, 9), 13.4 + 3 * dbo.rnd(n, 9)
	from (select n, ra + d * cos(f) / 3600 / cos(radians(dec)) as ra2, dec + d * sin(f) / 3600 as dec2
		from (select n, 181.3 + (dbo.rnd(n, 1) * 2 - 1) * 0.7 as ra, -0.76 + (dbo.rnd(n, 2) * 2 - 1) * 0.7 as dec,
			case when n % 2 = 0 then 0.05 + 0.2 * dbo.rnd(n, 7) else 10 end as d, case when n % 2 = 0 then 2 * pi() * dbo.rnd(n, 8) else pi() / 2 end as f
			from generate_series(1, 200) n where n % 2 = 0 or n % 10 = 1) s) t;
create view photoobjall as select *, 0 as type from twomass;


insert into sysobjects (name, type) values ('twomass', 'U'), ('photoobjall', 'V'), ('dbobjects', 'U'), ('dbcolumns', 'U'), ('dbviewcols', 'U'),
	('fGetNearbyObjEq', 'TF'), ('fIAUfromEq', 'FN'), ('fDocColumnsWithRank', 'TF'), ('spGetMatch', 'P');
insert into dbobjects values
	('twomass', 'U', 'The point source catalog of the infrared survey', 'One row per source, with positions and J, H, K magnitudes.', 10),
	('fGetNearbyObjEq', 'F', 'Objects near a position', 'Returns objid, cx, cy, cz, type and distance (arcmin) of the objects within r arcmin of (ra, dec).', 5);
insert into dbcolumns values
	('twomass', 'objid', '', 'ID_MAIN', 'Unique source identifier', 20),
	('twomass', 'ra', 'deg', 'POS_EQ_RA_MAIN', 'J2000 right ascension', 19),
	('twomass', 'dec', 'deg', 'POS_EQ_DEC_MAIN', 'J2000 declination', 18),
	('twomass', 'cx', '', 'POS_EQ_CART_X', 'Unit vector x', 5),
	('twomass', 'cy', '', 'POS_EQ_CART_Y', 'Unit vector y', 5),
	('twomass', 'cz', '', 'POS_EQ_CART_Z', 'Unit vector z', 5),
	('twomass', 'j_m', 'mag', 'PHOT_JHN_J', 'J magnitude', 15),
	('twomass', 'h_m', 'mag', 'PHOT_JHN_H', 'H magnitude', 15),
	('twomass', 'k_m', 'mag', 'PHOT_JHN_K', 'K magnitude', 15);
insert into sysindexes select id, 1, (select count(*) from twomass) from sysobjects where name in ('twomass', 'photoobjall');
insert into sysindexes select id, 1, (select count(*) from dbobjects) from sysobjects where name = 'dbobjects';
insert into sysindexes select id, 1, (select count(*) from dbcolumns) from sysobjects where name = 'dbcolumns';
