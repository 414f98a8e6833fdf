-- Stand-in for SQL Server: the SDSS node's database (bestdr1), about 200 objects within a degree of ra 181.3, dec -0.76.
create table photoprimary (objid bigint primary key, ra float8, dec float8, cx float8, cy float8, cz float8, type int,
	u float8, g float8, r float8, i float8, z float8, err_u float8, err_g float8, err_r float8, err_i float8, err_z float8);
insert into photoprimary
	select 587722982000000000 + n, ra, dec, (dbo.unitvec(ra, dec)).*, case when dbo.rnd(n, 3) < 0.6 then 6 else 3 end,
		g + 1.2, g, g - 0.4, g - 0.6, g - 0.7, 0.05 + 0.02 * dbo.rnd(n, 5), 0.02, 0.02, 0.02, 0.04
	from (select n, 181.3 + (dbo.rnd(n, 1) * 2 - 1) * 0.7 as ra, -0.76 + (dbo.rnd(n, 2) * 2 - 1) * 0.7 as dec, 15 + 6 * dbo.rnd(n, 4) as g
		from generate_series(1, 200) n) s;
-- three bright stars close to the centre (0.67, 1.34 and 2.01 arcmin)
insert into photoprimary
	select 587722982000000200 + n, ra, dec, (dbo.unitvec(ra, dec)).*, 6, 17.4, 16.2, 15.8, 15.6, 15.5, 0.05, 0.02, 0.02, 0.02, 0.04
	from (select n, 181.3 + 0.01 * n as ra, -0.76 - 0.005 * n as dec from generate_series(1, 3) n) s;
create view photoobjall as select * from photoprimary;
create view photoobj as select * from photoprimary;
create view star as select * from photoprimary where type = 6;


insert into sysobjects (name, type) values ('photoprimary', 'U'), ('photoobjall', 'V'), ('photoobj', 'V'), ('star', 'V'),
	('dbobjects', 'U'), ('dbcolumns', 'U'), ('dbviewcols', 'U'), ('fGetNearbyObjEq', 'TF'), ('fIAUfromEq', 'FN'), ('fDocColumnsWithRank', 'TF'), ('spGetMatch', 'P');
insert into dbobjects values
	('photoprimary', 'U', 'The primary objects of the imaging survey', 'One row per primary photometric object, with positions and ugriz magnitudes.', 10),
	('photoobjall', 'V', 'All photometric objects', 'The full photometric catalog (here a view of photoprimary).', 8),
	('photoobj', 'V', 'Photometric objects', 'A view of the photometric objects.', 9),
	('star', 'V', 'Stars', 'The primary objects classified as stars (type 6).', 7),
	('fGetNearbyObjEq', 'F', 'Objects near a position', 'Returns objid, cx, cy, cz, type and distance (arcmin) of the objects within r arcmin of (ra, dec).', 5),
	('fIAUfromEq', 'F', 'IAU name of a position', 'Returns the IAU name SDSS Jhhmmss.ss+ddmmss.s of (ra, dec).', 4);
insert into dbcolumns values
	('photoprimary', 'objid', '', 'ID_MAIN', 'Unique object identifier', 20),
	('photoprimary', 'ra', 'deg', 'POS_EQ_RA_MAIN', 'J2000 right ascension', 19),
	('photoprimary', 'dec', 'deg', 'POS_EQ_DEC_MAIN', 'J2000 declination', 18),
	('photoprimary', 'cx', '', 'POS_EQ_CART_X', 'Unit vector x', 5),
	('photoprimary', 'cy', '', 'POS_EQ_CART_Y', 'Unit vector y', 5),
	('photoprimary', 'cz', '', 'POS_EQ_CART_Z', 'Unit vector z', 5),
	('photoprimary', 'type', '', 'CLASS_OBJECT', 'Morphological type (3 galaxy, 6 star)', 10),
	('photoprimary', 'u', 'mag', 'PHOT_SDSS_U', 'u magnitude', 15),
	('photoprimary', 'g', 'mag', 'PHOT_SDSS_G', 'g magnitude', 15),
	('photoprimary', 'r', 'mag', 'PHOT_SDSS_R', 'r magnitude', 15),
	('photoprimary', 'i', 'mag', 'PHOT_SDSS_I', 'i magnitude', 15),
	('photoprimary', 'z', 'mag', 'PHOT_SDSS_Z', 'z magnitude', 15),
	('photoprimary', 'err_u', 'mag', 'ERROR', 'Error of u', 12),
	('photoprimary', 'err_g', 'mag', 'ERROR', 'Error of g', 12),
	('photoprimary', 'err_r', 'mag', 'ERROR', 'Error of r', 12),
	('photoprimary', 'err_i', 'mag', 'ERROR', 'Error of i', 12),
	('photoprimary', 'err_z', 'mag', 'ERROR', 'Error of z', 12);
insert into dbviewcols values ('photoobjall', 'photoprimary'), ('photoobj', 'photoprimary'), ('star', 'photoprimary');
insert into sysindexes select id, 1, (select count(*) from photoprimary) from sysobjects where name in ('photoprimary', 'photoobjall');
insert into sysindexes select id, 1, (select count(*) from dbobjects) from sysobjects where name = 'dbobjects';
insert into sysindexes select id, 1, (select count(*) from dbcolumns) from sysobjects where name = 'dbcolumns';
insert into sysindexes select id, 1, (select count(*) from dbviewcols) from sysobjects where name = 'dbviewcols';
