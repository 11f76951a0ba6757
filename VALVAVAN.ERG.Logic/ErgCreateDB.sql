-- Schema and sample data of the ERG database (wiser.db).
-- The build runs this script with sqlcipher into a new file keyed with the password that
-- DbConnectionFactory opens the database with. Locales: 1 = en, 2 = fr, 3 = es. Unit systems:
-- 1 = Imperial, 2 = Metric.

CREATE TABLE database_version (
    version TEXT NOT NULL,
    last_modified DATETIME NOT NULL
);

CREATE TABLE units (
    units_id INTEGER PRIMARY KEY,
    units_system_id INTEGER NULL
);

CREATE TABLE units_locale (
    units_id INTEGER NOT NULL REFERENCES units(units_id),
    locale_id INTEGER NOT NULL,
    abbr TEXT NULL,
    singular_form TEXT NULL,
    plural_form TEXT NULL,
    html_name TEXT NULL,
    PRIMARY KEY (units_id, locale_id)
);

-- One sentence of a guide page in one locale. code 1 = title, 2 = hazard header, 3 = section
-- header, 4 = text.
CREATE TABLE erg_sentence (
    erg_sentence_id INTEGER PRIMARY KEY,
    value TEXT NOT NULL,
    code INTEGER NOT NULL,
    major_section INTEGER NULL,
    subsection INTEGER NULL
);

-- One row per sentence of a page.
CREATE TABLE erg_guide_page (
    erg_guide_page_id INTEGER PRIMARY KEY,
    erg_sentence_id INTEGER NOT NULL REFERENCES erg_sentence(erg_sentence_id),
    display_order INTEGER NOT NULL,
    page INTEGER NOT NULL,
    locale_id INTEGER NOT NULL
);

CREATE TABLE erg_guide_distance_sentence (
    erg_guide_distance_sentence_id INTEGER NOT NULL,
    text TEXT NOT NULL,
    locale_id INTEGER NOT NULL,
    PRIMARY KEY (erg_guide_distance_sentence_id, locale_id)
);

-- One row per guide page and unit system.
CREATE TABLE erg_guide_distance (
    erg_guide_distance_id INTEGER PRIMARY KEY,
    guide_number INTEGER NOT NULL,
    iso REAL NOT NULL,
    iso_solid REAL NULL,
    iso_units_id INTEGER NOT NULL REFERENCES units(units_id),
    evac REAL NULL,
    evac_units_id INTEGER NULL REFERENCES units(units_id),
    evac_is_downwind INTEGER NULL,
    evac_for_large_spill INTEGER NULL,
    fire_iso REAL NULL,
    fire_iso_units_id INTEGER NULL REFERENCES units(units_id),
    fire_evac REAL NULL,
    fire_evac_units_id INTEGER NULL REFERENCES units(units_id),
    fire_sentence_id INTEGER NULL
);

-- One material in one locale; the id is shared by the locales. search_name is the name as
-- SearchStringUtil prepares a search text: lower case letters and digits only.
CREATE TABLE erg_material (
    erg_material_id INTEGER NOT NULL,
    locale_id INTEGER NOT NULL,
    name TEXT NOT NULL,
    search_name TEXT NOT NULL,
    formula TEXT NULL,
    un_number INTEGER NULL,
    guide_page INTEGER NOT NULL,
    is_water_reactive INTEGER NOT NULL DEFAULT 0,
    is_tih INTEGER NOT NULL DEFAULT 0,
    is_chem_weapon INTEGER NOT NULL DEFAULT 0,
    may_polymerize INTEGER NOT NULL DEFAULT 0,
    has_green_page INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (erg_material_id, locale_id)
);

CREATE TABLE erg_tiipad_distance_note (
    erg_tiipad_distance_note_id INTEGER NOT NULL,
    locale_id INTEGER NOT NULL,
    text TEXT NOT NULL,
    PRIMARY KEY (erg_tiipad_distance_note_id, locale_id)
);

-- TIH distances of a material, per unit system and per spill on land or in water.
CREATE TABLE erg_tiipad_distance (
    erg_tiipad_distance_id INTEGER PRIMARY KEY,
    erg_material_id INTEGER NOT NULL,
    small_iso REAL NOT NULL,
    small_protd_day REAL NOT NULL,
    small_protd_night REAL NOT NULL,
    large_iso REAL NULL,
    large_protd_day REAL NULL,
    large_protd_day_suffix TEXT NULL,
    large_protd_night REAL NULL,
    large_protd_night_suffix TEXT NULL,
    is_water_reactive INTEGER NOT NULL DEFAULT 0,
    iso_units_id INTEGER NOT NULL REFERENCES units(units_id),
    protd_units_id INTEGER NOT NULL REFERENCES units(units_id),
    erg_tiipad_distance_note_id INTEGER NULL
);

-- The gases (themselves materials) that a TIH distance row is for.
CREATE TABLE erg_tiipad_distance_tih_gas (
    erg_tiipad_distance_id INTEGER NOT NULL REFERENCES erg_tiipad_distance(erg_tiipad_distance_id),
    erg_material_id INTEGER NOT NULL,
    PRIMARY KEY (erg_tiipad_distance_id, erg_material_id)
);

CREATE TABLE erg_table3_container_type (
    erg_table3_container_type_id INTEGER NOT NULL,
    locale_id INTEGER NOT NULL,
    container_type TEXT NOT NULL,
    PRIMARY KEY (erg_table3_container_type_id, locale_id)
);

CREATE TABLE erg_table3 (
    erg_table3_id INTEGER PRIMARY KEY,
    erg_table3_container_type_id INTEGER NOT NULL,
    isolate_dist REAL NOT NULL,
    iso_units_id INTEGER NOT NULL REFERENCES units(units_id),
    prot_day_low REAL NOT NULL,
    prot_day_low_suffix TEXT NULL,
    prot_day_mod REAL NOT NULL,
    prot_day_mod_suffix TEXT NULL,
    prot_day_high REAL NOT NULL,
    prot_night_low REAL NOT NULL,
    prot_night_low_suffix TEXT NULL,
    prot_night_mod REAL NOT NULL,
    prot_night_mod_suffix TEXT NULL,
    prot_night_high REAL NOT NULL,
    prot_units_id INTEGER NOT NULL REFERENCES units(units_id)
);

-- Lets several materials share one erg_table3 row.
CREATE TABLE erg_table3_material_key (
    erg_material_id INTEGER NOT NULL,
    erg_table3_id INTEGER NOT NULL REFERENCES erg_table3(erg_table3_id),
    PRIMARY KEY (erg_material_id, erg_table3_id)
);

CREATE TABLE erg_bleve (
    erg_bleve_id INTEGER PRIMARY KEY,
    capacity REAL NULL,
    diameter REAL NULL,
    length REAL NULL,
    propane_mass REAL NULL,
    min_time_to_failure_severe REAL NULL,
    approx_time_to_empty REAL NULL,
    fireball_radius REAL NULL,
    emergency_resp_dist REAL NULL,
    min_evac_dist REAL NULL,
    pref_evac_dist REAL NULL,
    cooling_water_flow_rate REAL NULL,
    capacity_units_id INTEGER NOT NULL REFERENCES units(units_id),
    distance_units_id INTEGER NOT NULL REFERENCES units(units_id),
    mass_units_id INTEGER NOT NULL REFERENCES units(units_id),
    time_units_id INTEGER NOT NULL REFERENCES units(units_id),
    flow_rate_units_id INTEGER NOT NULL REFERENCES units(units_id)
);

CREATE TABLE erg_ied_standoff_hiexp (
    erg_ied_standoff_hiexp_id INTEGER PRIMARY KEY,
    explosives_capacity REAL NOT NULL,
    explosives_capacity_units_id INTEGER NOT NULL REFERENCES units(units_id),
    mandatory_evac_dist REAL NOT NULL,
    shelter_in_place_zone_low REAL NOT NULL,
    shelter_in_place_zone_high REAL NOT NULL,
    preferred_evac_dist REAL NOT NULL,
    distance_units_id INTEGER NOT NULL REFERENCES units(units_id)
);

CREATE TABLE erg_ied_standoff_hiexp_locale (
    erg_ied_standoff_hiexp_id INTEGER NOT NULL REFERENCES erg_ied_standoff_hiexp(erg_ied_standoff_hiexp_id),
    locale_id INTEGER NOT NULL,
    threat_desc TEXT NOT NULL,
    icon_resource_name TEXT NULL,
    preferred_evac_dist_prefix TEXT NULL,
    PRIMARY KEY (erg_ied_standoff_hiexp_id, locale_id)
);

CREATE TABLE erg_ied_standoff_lpg (
    erg_ied_standoff_lpg_id INTEGER PRIMARY KEY,
    lpg_mass_numer REAL NOT NULL,
    lpg_mass_numer_units_id INTEGER NOT NULL REFERENCES units(units_id),
    lpg_mass_denom REAL NOT NULL,
    lpg_mass_denom_units_id INTEGER NOT NULL REFERENCES units(units_id),
    fireball_diameter REAL NOT NULL,
    safe_distance REAL NOT NULL,
    distance_units_id INTEGER NOT NULL REFERENCES units(units_id)
);

CREATE TABLE erg_ied_standoff_lpg_locale (
    erg_ied_standoff_lpg_id INTEGER NOT NULL REFERENCES erg_ied_standoff_lpg(erg_ied_standoff_lpg_id),
    locale_id INTEGER NOT NULL,
    threat_desc TEXT NOT NULL,
    PRIMARY KEY (erg_ied_standoff_lpg_id, locale_id)
);

-- Placards (type 1), rail cars (2) and road trailers (3). guide_number_2 and search_value_id
-- are NULL when the image has none.
CREATE TABLE erg_image (
    erg_image_id INTEGER PRIMARY KEY,
    erg_image_type_id INTEGER NOT NULL,
    guide_number_1 INTEGER NOT NULL,
    guide_number_2 INTEGER NULL,
    image_width INTEGER NOT NULL,
    image_height INTEGER NOT NULL,
    search_value_id INTEGER NULL,
    display_order INTEGER NOT NULL,
    image BLOB NULL
);

CREATE TABLE erg_image_locale (
    erg_image_id INTEGER NOT NULL REFERENCES erg_image(erg_image_id),
    locale_id INTEGER NOT NULL,
    title TEXT NULL,
    text TEXT NULL,
    PRIMARY KEY (erg_image_id, locale_id)
);

CREATE TABLE reference_topic_type (
    reference_topic_type_id INTEGER PRIMARY KEY,
    name TEXT NOT NULL
);

CREATE TABLE reference_topic_type_locale (
    reference_topic_type_id INTEGER NOT NULL REFERENCES reference_topic_type(reference_topic_type_id),
    locale_id INTEGER NOT NULL,
    title TEXT NOT NULL,
    PRIMARY KEY (reference_topic_type_id, locale_id)
);

-- content holds the document's HTML compressed as ZipUtility.CompressData does (zlib).
CREATE TABLE reference_document (
    reference_document_id INTEGER NOT NULL,
    title TEXT NOT NULL,
    content BLOB NOT NULL,
    file_name TEXT NOT NULL,
    reference_topic_type_id INTEGER NOT NULL REFERENCES reference_topic_type(reference_topic_type_id),
    oid TEXT NOT NULL,
    locale_id INTEGER NOT NULL,
    PRIMARY KEY (reference_document_id, locale_id)
);

CREATE TABLE reference_document_image (
    reference_document_image_id INTEGER PRIMARY KEY,
    reference_document_id INTEGER NOT NULL,
    file_name TEXT NOT NULL,
    locale_id INTEGER NOT NULL,
    image BLOB NULL
);

-- A topic with no parent is a root topic; a topic with a document takes its title from it.
CREATE TABLE reference_topic (
    reference_topic_id INTEGER NOT NULL,
    reference_topic_type_id INTEGER NOT NULL REFERENCES reference_topic_type(reference_topic_type_id),
    reference_document_id INTEGER NULL,
    parent_reference_topic_id INTEGER NULL,
    title TEXT NULL,
    display_order INTEGER NOT NULL,
    icon_resource_name TEXT NULL,
    date DATETIME NULL,
    oid TEXT NULL,
    locale_id INTEGER NOT NULL,
    PRIMARY KEY (reference_topic_id, locale_id)
);

INSERT INTO database_version (version, last_modified) VALUES
    ('2024.1.0', '2024-06-01 00:00:00');

INSERT INTO units (units_id, units_system_id) VALUES
    (1, 1),
    (2, 1),
    (3, 2),
    (4, 2),
    (5, 1),
    (6, 2),
    (7, 1),
    (8, 2),
    (9, NULL),
    (10, 1),
    (11, 2),
    (12, NULL),
    (13, NULL);

INSERT INTO units_locale (units_id, locale_id, abbr, singular_form, plural_form, html_name) VALUES
    (1, 1, 'ft', 'foot', 'feet', 'feet'),
    (2, 1, 'mi', 'mile', 'miles', 'miles'),
    (3, 1, 'm', 'meter', 'meters', 'meters'),
    (4, 1, 'km', 'kilometer', 'kilometers', 'kilometers'),
    (5, 1, 'lb', 'pound', 'pounds', 'pounds'),
    (6, 1, 'kg', 'kilogram', 'kilograms', 'kilograms'),
    (7, 1, 'gal', 'gallon', 'gallons', 'gallons'),
    (8, 1, 'L', 'liter', 'liters', 'liters'),
    (9, 1, 'min', 'minute', 'minutes', 'minutes'),
    (10, 1, 'gpm', 'gallon per minute', 'gallons per minute', 'gallons per minute'),
    (11, 1, 'L/min', 'liter per minute', 'liters per minute', 'liters per minute'),
    (12, 1, 'Mg/m3', 'megagram per cubic meter', 'megagrams per cubic meter', 'Mg/m<sup>3</sup>'),
    (13, 1, 'ppm', 'part per million', 'parts per million', 'ppm'),
    (1, 2, 'pi', 'pied', 'pieds', 'pieds'),
    (2, 2, 'mi', 'mille', 'milles', 'milles'),
    (3, 2, 'm', 'mètre', 'mètres', 'mètres'),
    (4, 2, 'km', 'kilomètre', 'kilomètres', 'kilomètres'),
    (1, 3, 'pie', 'pie', 'pies', 'pies'),
    (2, 3, 'mi', 'milla', 'millas', 'millas'),
    (3, 3, 'm', 'metro', 'metros', 'metros'),
    (4, 3, 'km', 'kilómetro', 'kilómetros', 'kilómetros');

INSERT INTO erg_sentence (erg_sentence_id, value, code, major_section, subsection) VALUES
    (1, 'GUIDE 111', 1, NULL, NULL),
    (2, 'MIXED LOAD/UNIDENTIFIED CARGO', 2, NULL, NULL),
    (3, 'POTENTIAL HAZARDS', 3, 1, NULL),
    (4, 'May explode from heat, shock, friction or contamination.', 4, 1, NULL),
    (5, 'GUIDE 111', 1, NULL, NULL),
    (6, 'CHARGEMENT MIXTE/CARGAISON NON IDENTIFIÉE', 2, NULL, NULL),
    (7, 'DANGERS POTENTIELS', 3, 1, NULL),
    (8, 'Peut exploser sous l''effet de la chaleur, d''un choc, d''une friction ou d''une contamination.', 4, 1, NULL),
    (9, 'GUIDE 112', 1, NULL, NULL),
    (10, 'EXPLOSIVES - DIVISION 1.1, 1.2, 1.3 OR 1.5', 2, NULL, NULL),
    (11, 'POTENTIAL HAZARDS', 3, 1, NULL),
    (12, 'MAY EXPLODE AND THROW FRAGMENTS 1600 METERS (1 MILE) OR MORE IF FIRE REACHES CARGO.', 4, 1, NULL),
    (13, 'GUIDE 112', 1, NULL, NULL),
    (14, 'EXPLOSIFS - DIVISION 1.1, 1.2, 1.3 OU 1.5', 2, NULL, NULL),
    (15, 'DANGERS POTENTIELS', 3, 1, NULL),
    (16, 'PEUT EXPLOSER ET PROJETER DES FRAGMENTS À 1600 MÈTRES (1 MILLE) OU PLUS SI LE FEU ATTEINT LA CARGAISON.', 4, 1, NULL),
    (17, 'GUIDE 124', 1, NULL, NULL),
    (18, 'GASES - TOXIC AND/OR CORROSIVE - OXIDIZING', 2, NULL, NULL),
    (19, 'PUBLIC SAFETY', 3, 1, NULL),
    (20, 'Keep unauthorized personnel away.', 4, 1, NULL),
    (21, 'GUIDE 124', 1, NULL, NULL),
    (22, 'GAZ - TOXIQUES ET/OU CORROSIFS - OXYDANTS', 2, NULL, NULL),
    (23, 'SÉCURITÉ PUBLIQUE', 3, 1, NULL),
    (24, 'Empêcher l''accès aux personnes non autorisées.', 4, 1, NULL),
    (25, 'GUIDE 125', 1, NULL, NULL),
    (26, 'GASES - CORROSIVE', 2, NULL, NULL),
    (27, 'PUBLIC SAFETY', 3, 1, NULL),
    (28, 'Stay upwind, uphill and/or upstream.', 4, 1, NULL),
    (29, 'GUIDE 125', 1, NULL, NULL),
    (30, 'GAZ - CORROSIFS', 2, NULL, NULL),
    (31, 'SÉCURITÉ PUBLIQUE', 3, 1, NULL),
    (32, 'Rester en amont du vent, sur un terrain élevé et/ou en amont du courant.', 4, 1, NULL),
    (33, 'GUIDE 128', 1, NULL, NULL),
    (34, 'FLAMMABLE LIQUIDS (WATER-IMMISCIBLE)', 2, NULL, NULL),
    (35, 'FIRE OR EXPLOSION', 3, 1, NULL),
    (36, 'HIGHLY FLAMMABLE: Will be easily ignited by heat, sparks or flames.', 4, 1, NULL),
    (37, 'GUIDE 128', 1, NULL, NULL),
    (38, 'LIQUIDES INFLAMMABLES (NON MISCIBLES À L''EAU)', 2, NULL, NULL),
    (39, 'INCENDIE OU EXPLOSION', 3, 1, NULL),
    (40, 'EXTRÊMEMENT INFLAMMABLE : S''enflamme facilement sous l''effet de la chaleur, d''étincelles ou de flammes.', 4, 1, NULL),
    (41, 'GUIDE 137', 1, NULL, NULL),
    (42, 'SUBSTANCES - WATER-REACTIVE - CORROSIVE', 2, NULL, NULL),
    (43, 'HEALTH', 3, 1, NULL),
    (44, 'TOXIC; inhalation or contact with vapors or substance may cause severe injury.', 4, 1, NULL),
    (45, 'GUIDE 137', 1, NULL, NULL),
    (46, 'MATIÈRES - HYDRORÉACTIVES - CORROSIVES', 2, NULL, NULL),
    (47, 'SANTÉ', 3, 1, NULL),
    (48, 'TOXIQUE; l''inhalation ou le contact avec les vapeurs ou la matière peut causer des blessures graves.', 4, 1, NULL),
    (49, 'THIS PAGE INTENTIONALLY LEFT BLANK', 1, NULL, NULL),
    (50, 'PAGE LAISSÉE EN BLANC INTENTIONNELLEMENT', 1, NULL, NULL),
    (51, 'GUÍA 111', 1, NULL, NULL),
    (52, 'CARGA MIXTA/CARGA NO IDENTIFICADA', 2, NULL, NULL),
    (53, 'PELIGROS POTENCIALES', 3, 1, NULL),
    (54, 'Puede explotar por calor, golpe, fricción o contaminación.', 4, 1, NULL),
    (55, 'GUÍA 112', 1, NULL, NULL),
    (56, 'EXPLOSIVOS - DIVISIÓN 1.1, 1.2, 1.3 O 1.5', 2, NULL, NULL),
    (57, 'PELIGROS POTENCIALES', 3, 1, NULL),
    (58, 'PUEDE EXPLOTAR Y LANZAR FRAGMENTOS A 1600 METROS (1 MILLA) O MÁS SI EL FUEGO ALCANZA LA CARGA.', 4, 1, NULL),
    (59, 'GUÍA 124', 1, NULL, NULL),
    (60, 'GASES - TÓXICOS Y/O CORROSIVOS - OXIDANTES', 2, NULL, NULL),
    (61, 'SEGURIDAD PÚBLICA', 3, 1, NULL),
    (62, 'Mantener alejado al personal no autorizado.', 4, 1, NULL),
    (63, 'GUÍA 125', 1, NULL, NULL),
    (64, 'GASES - CORROSIVOS', 2, NULL, NULL),
    (65, 'SEGURIDAD PÚBLICA', 3, 1, NULL),
    (66, 'Mantenerse del lado de donde viene el viento, en terreno alto y/o aguas arriba.', 4, 1, NULL),
    (67, 'GUÍA 128', 1, NULL, NULL),
    (68, 'LÍQUIDOS INFLAMABLES (NO MISCIBLES CON AGUA)', 2, NULL, NULL),
    (69, 'INCENDIO O EXPLOSIÓN', 3, 1, NULL),
    (70, 'ALTAMENTE INFLAMABLE: Se enciende fácilmente por calor, chispas o llamas.', 4, 1, NULL),
    (71, 'GUÍA 137', 1, NULL, NULL),
    (72, 'SUSTANCIAS - REACTIVAS CON EL AGUA - CORROSIVAS', 2, NULL, NULL),
    (73, 'SALUD', 3, 1, NULL),
    (74, 'TÓXICO; la inhalación o el contacto con los vapores o la sustancia puede causar lesiones graves.', 4, 1, NULL),
    (75, 'PÁGINA DEJADA EN BLANCO INTENCIONALMENTE', 1, NULL, NULL);

INSERT INTO erg_guide_page (erg_guide_page_id, erg_sentence_id, display_order, page, locale_id) VALUES
    (1, 1, 1, 111, 1),
    (2, 2, 2, 111, 1),
    (3, 3, 3, 111, 1),
    (4, 4, 4, 111, 1),
    (5, 5, 1, 111, 2),
    (6, 6, 2, 111, 2),
    (7, 7, 3, 111, 2),
    (8, 8, 4, 111, 2),
    (9, 9, 1, 112, 1),
    (10, 10, 2, 112, 1),
    (11, 11, 3, 112, 1),
    (12, 12, 4, 112, 1),
    (13, 13, 1, 112, 2),
    (14, 14, 2, 112, 2),
    (15, 15, 3, 112, 2),
    (16, 16, 4, 112, 2),
    (17, 17, 1, 124, 1),
    (18, 18, 2, 124, 1),
    (19, 19, 3, 124, 1),
    (20, 20, 4, 124, 1),
    (21, 21, 1, 124, 2),
    (22, 22, 2, 124, 2),
    (23, 23, 3, 124, 2),
    (24, 24, 4, 124, 2),
    (25, 25, 1, 125, 1),
    (26, 26, 2, 125, 1),
    (27, 27, 3, 125, 1),
    (28, 28, 4, 125, 1),
    (29, 29, 1, 125, 2),
    (30, 30, 2, 125, 2),
    (31, 31, 3, 125, 2),
    (32, 32, 4, 125, 2),
    (33, 33, 1, 128, 1),
    (34, 34, 2, 128, 1),
    (35, 35, 3, 128, 1),
    (36, 36, 4, 128, 1),
    (37, 37, 1, 128, 2),
    (38, 38, 2, 128, 2),
    (39, 39, 3, 128, 2),
    (40, 40, 4, 128, 2),
    (41, 41, 1, 137, 1),
    (42, 42, 2, 137, 1),
    (43, 43, 3, 137, 1),
    (44, 44, 4, 137, 1),
    (45, 45, 1, 137, 2),
    (46, 46, 2, 137, 2),
    (47, 47, 3, 137, 2),
    (48, 48, 4, 137, 2),
    (49, 49, 1, 150, 1),
    (50, 50, 1, 150, 2),
    (51, 51, 1, 111, 3),
    (52, 52, 2, 111, 3),
    (53, 53, 3, 111, 3),
    (54, 54, 4, 111, 3),
    (55, 55, 1, 112, 3),
    (56, 56, 2, 112, 3),
    (57, 57, 3, 112, 3),
    (58, 58, 4, 112, 3),
    (59, 59, 1, 124, 3),
    (60, 60, 2, 124, 3),
    (61, 61, 3, 124, 3),
    (62, 62, 4, 124, 3),
    (63, 63, 1, 125, 3),
    (64, 64, 2, 125, 3),
    (65, 65, 3, 125, 3),
    (66, 66, 4, 125, 3),
    (67, 67, 1, 128, 3),
    (68, 68, 2, 128, 3),
    (69, 69, 3, 128, 3),
    (70, 70, 4, 128, 3),
    (71, 71, 1, 137, 3),
    (72, 72, 2, 137, 3),
    (73, 73, 3, 137, 3),
    (74, 74, 4, 137, 3),
    (75, 75, 1, 150, 3);

INSERT INTO erg_guide_distance_sentence (erg_guide_distance_sentence_id, text, locale_id) VALUES
    (1, 'If a tank, rail car or tank truck is involved in a fire, ISOLATE for <localizedNumber><number><int>800</int><unit>m</unit></number><number><double>0.5</double><unit>mi</unit></number></localizedNumber> in all directions.', 1),
    (1, 'Si une citerne, un wagon-citerne ou un camion-citerne est impliqué dans un incendie, ISOLER sur <localizedNumber><number><int>800</int><unit>m</unit></number><number><double>0.5</double><unit>mi</unit></number></localizedNumber> dans toutes les directions.', 2),
    (1, 'Si un tanque, vagón cisterna o camión cisterna está involucrado en un incendio, AISLAR <localizedNumber><number><int>800</int><unit>m</unit></number><number><double>0.5</double><unit>mi</unit></number></localizedNumber> en todas las direcciones.', 3);

INSERT INTO erg_guide_distance (erg_guide_distance_id, guide_number, iso, iso_solid, iso_units_id, evac, evac_units_id, evac_is_downwind, evac_for_large_spill, fire_iso, fire_iso_units_id, fire_evac, fire_evac_units_id, fire_sentence_id) VALUES
    (1, 111, 100, NULL, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2, 111, 330, NULL, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (3, 124, 100, NULL, 3, 800, 3, 1, 1, NULL, NULL, NULL, NULL, NULL),
    (4, 124, 330, NULL, 1, 0.5, 2, 1, 1, NULL, NULL, NULL, NULL, NULL),
    (5, 125, 100, NULL, 3, 800, 3, 1, 1, NULL, NULL, NULL, NULL, NULL),
    (6, 125, 330, NULL, 1, 0.5, 2, 1, 1, NULL, NULL, NULL, NULL, NULL),
    (7, 128, 50, NULL, 3, 300, 3, 1, 1, 800, 3, NULL, NULL, 1),
    (8, 128, 150, NULL, 1, 1000, 1, 1, 1, 0.5, 2, NULL, NULL, 1),
    (9, 137, 50, 25, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (10, 137, 150, 75, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (11, 112, 500, NULL, 3, 800, 3, 0, 1, NULL, NULL, NULL, NULL, NULL),
    (12, 112, 1600, NULL, 1, 0.5, 2, 0, 1, NULL, NULL, NULL, NULL, NULL);

INSERT INTO erg_material (erg_material_id, locale_id, name, search_name, formula, un_number, guide_page, is_water_reactive, is_tih, is_chem_weapon, may_polymerize, has_green_page) VALUES
    (1, 1, 'Gasoline', 'gasoline', NULL, 1203, 128, 0, 0, 0, 0, 0),
    (1, 2, 'Essence', 'essence', NULL, 1203, 128, 0, 0, 0, 0, 0),
    (1, 3, 'Gasolina', 'gasolina', NULL, 1203, 128, 0, 0, 0, 0, 0),
    (2, 1, 'Motor spirit', 'motorspirit', NULL, 1203, 128, 0, 0, 0, 0, 0),
    (2, 2, 'Carburant pour moteurs automobiles', 'carburantpourmoteursautomobiles', NULL, 1203, 128, 0, 0, 0, 0, 0),
    (2, 3, 'Combustible para motores', 'combustibleparamotores', NULL, 1203, 128, 0, 0, 0, 0, 0),
    (3, 1, 'Phosphorus trichloride', 'phosphorustrichloride', 'PCl3', 1809, 137, 1, 1, 0, 0, 1),
    (3, 2, 'Trichlorure de phosphore', 'trichloruredephosphore', 'PCl3', 1809, 137, 1, 1, 0, 0, 1),
    (3, 3, 'Tricloruro de fósforo', 'triclorurodefósforo', 'PCl3', 1809, 137, 1, 1, 0, 0, 1),
    (4, 1, 'Ammonia, anhydrous', 'ammoniaanhydrous', 'NH3', 1005, 125, 0, 1, 0, 0, 1),
    (4, 2, 'Ammoniac anhydre', 'ammoniacanhydre', 'NH3', 1005, 125, 0, 1, 0, 0, 1),
    (4, 3, 'Amoníaco anhidro', 'amoníacoanhidro', 'NH3', 1005, 125, 0, 1, 0, 0, 1),
    (5, 1, 'Hydrogen chloride, anhydrous', 'hydrogenchlorideanhydrous', 'HCl', 1050, 125, 0, 1, 0, 0, 1),
    (5, 2, 'Chlorure d''hydrogène anhydre', 'chloruredhydrogèneanhydre', 'HCl', 1050, 125, 0, 1, 0, 0, 1),
    (5, 3, 'Cloruro de hidrógeno anhidro', 'clorurodehidrógenoanhidro', 'HCl', 1050, 125, 0, 1, 0, 0, 1),
    (6, 1, 'Cleaning compound, liquid', 'cleaningcompoundliquid', NULL, 1993, 111, 0, 0, 0, 0, 0),
    (6, 2, 'Composé de nettoyage liquide', 'composédenettoyageliquide', NULL, 1993, 111, 0, 0, 0, 0, 0),
    (6, 3, 'Compuesto de limpieza líquido', 'compuestodelimpiezalíquido', NULL, 1993, 111, 0, 0, 0, 0, 0),
    (7, 1, 'Anhydrous ammonia', 'anhydrousammonia', 'NH3', 1005, 125, 0, 1, 0, 0, 1),
    (7, 2, 'Ammoniac, anhydre', 'ammoniacanhydre', 'NH3', 1005, 125, 0, 1, 0, 0, 1),
    (7, 3, 'Amoníaco, anhidro', 'amoníacoanhidro', 'NH3', 1005, 125, 0, 1, 0, 0, 1),
    (8, 1, 'Chlorine', 'chlorine', 'Cl2', 1017, 124, 0, 1, 0, 0, 1),
    (8, 2, 'Chlore', 'chlore', 'Cl2', 1017, 124, 0, 1, 0, 0, 1),
    (8, 3, 'Cloro', 'cloro', 'Cl2', 1017, 124, 0, 1, 0, 0, 1),
    (9, 1, 'Ammonium picrate', 'ammoniumpicrate', NULL, 4, 112, 0, 0, 0, 0, 0),
    (9, 2, 'Picrate d''ammonium', 'picratedammonium', NULL, 4, 112, 0, 0, 0, 0, 0),
    (9, 3, 'Picrato de amonio', 'picratodeamonio', NULL, 4, 112, 0, 0, 0, 0, 0);

INSERT INTO erg_tiipad_distance_note (erg_tiipad_distance_note_id, locale_id, text) VALUES
    (1, 1, '(when spilled in water)'),
    (1, 2, '(déversé dans l''eau)'),
    (1, 3, '(derramado en agua)');

INSERT INTO erg_tiipad_distance (erg_tiipad_distance_id, erg_material_id, small_iso, small_protd_day, small_protd_night, large_iso, large_protd_day, large_protd_day_suffix, large_protd_night, large_protd_night_suffix, is_water_reactive, iso_units_id, protd_units_id, erg_tiipad_distance_note_id) VALUES
    (1, 3, 30, 0.2, 0.6, 100, 0.6, NULL, 1.9, NULL, 0, 3, 4, NULL),
    (2, 3, 100, 0.1, 0.4, 300, 0.4, NULL, 1.2, NULL, 0, 1, 2, NULL),
    (3, 3, 30, 0.1, 0.3, 60, 0.4, NULL, 1.2, NULL, 1, 3, 4, 1),
    (4, 3, 100, 0.1, 0.2, 200, 0.3, NULL, 0.7, NULL, 1, 1, 2, 1),
    (5, 4, 30, 0.1, 0.2, 150, 0.8, NULL, 2.0, NULL, 0, 3, 4, NULL),
    (6, 4, 100, 0.1, 0.1, 500, 0.5, NULL, 1.2, NULL, 0, 1, 2, NULL),
    (7, 7, 30, 0.1, 0.2, 150, 0.8, NULL, 2.0, NULL, 0, 3, 4, NULL),
    (8, 7, 100, 0.1, 0.1, 500, 0.5, NULL, 1.2, NULL, 0, 1, 2, NULL),
    (9, 5, 30, 0.1, 0.3, 60, 0.3, NULL, 1.3, NULL, 0, 3, 4, NULL),
    (10, 5, 100, 0.1, 0.2, 200, 0.2, NULL, 0.8, NULL, 0, 1, 2, NULL),
    (11, 8, 60, 0.3, 1.1, 500, 3.0, NULL, 7.9, '+', 0, 3, 4, NULL),
    (12, 8, 200, 0.2, 0.7, 1500, 1.9, NULL, 4.9, '+', 0, 1, 2, NULL);

INSERT INTO erg_tiipad_distance_tih_gas (erg_tiipad_distance_id, erg_material_id) VALUES
    (3, 5),
    (4, 5);

INSERT INTO erg_table3_container_type (erg_table3_container_type_id, locale_id, container_type) VALUES
    (1, 1, 'Rail tank car'),
    (1, 2, 'Wagon-citerne'),
    (1, 3, 'Vagón cisterna'),
    (2, 1, 'Highway tank truck or trailer'),
    (2, 2, 'Camion-citerne ou remorque'),
    (2, 3, 'Camión cisterna o remolque'),
    (3, 1, 'Multiple small cylinders or single ton cylinder'),
    (3, 2, 'Plusieurs petites bouteilles ou une seule bouteille d''une tonne'),
    (3, 3, 'Varios cilindros pequeños o un solo cilindro de una tonelada');

INSERT INTO erg_table3 (erg_table3_id, erg_table3_container_type_id, isolate_dist, iso_units_id, prot_day_low, prot_day_low_suffix, prot_day_mod, prot_day_mod_suffix, prot_day_high, prot_night_low, prot_night_low_suffix, prot_night_mod, prot_night_mod_suffix, prot_night_high, prot_units_id) VALUES
    (1, 1, 300, 3, 1.7, NULL, 1.3, NULL, 1.0, 4.4, NULL, 2.5, NULL, 1.5, 4),
    (2, 2, 150, 3, 0.9, NULL, 0.5, NULL, 0.4, 2.0, NULL, 0.8, NULL, 0.6, 4),
    (3, 1, 1000, 1, 1.1, NULL, 0.8, NULL, 0.6, 2.8, NULL, 1.6, NULL, 1.0, 2),
    (4, 2, 500, 1, 0.6, NULL, 0.3, NULL, 0.3, 1.3, NULL, 0.5, NULL, 0.4, 2),
    (5, 3, 300, 3, 1.9, NULL, 1.5, NULL, 1.2, 5.7, '+', 3.5, NULL, 2.4, 4),
    (6, 3, 1000, 1, 1.2, NULL, 0.9, NULL, 0.8, 3.6, '+', 2.2, NULL, 1.5, 2);

INSERT INTO erg_table3_material_key (erg_material_id, erg_table3_id) VALUES
    (4, 1),
    (4, 2),
    (4, 3),
    (4, 4),
    (7, 1),
    (7, 2),
    (7, 3),
    (7, 4),
    (8, 5),
    (8, 6);

INSERT INTO erg_bleve (erg_bleve_id, capacity, diameter, length, propane_mass, min_time_to_failure_severe, approx_time_to_empty, fireball_radius, emergency_resp_dist, min_evac_dist, pref_evac_dist, cooling_water_flow_rate, capacity_units_id, distance_units_id, mass_units_id, time_units_id, flow_rate_units_id) VALUES
    (1, 100, 0.3, 1.5, 40, 4, 8, 10, 90, 154, 307, 190, 8, 3, 6, 9, 11),
    (2, 4000, 1.0, 5.0, 2000, 12, 20, 56, 280, 500, 800, 700, 8, 3, 6, 9, 11),
    (3, 26, 1, 5, 88, 4, 8, 33, 300, 505, 1007, 50, 7, 1, 5, 9, 10),
    (4, 1000, 3, 16, 4400, 12, 20, 184, 920, 1640, 2625, 185, 7, 1, 5, 9, 10);

INSERT INTO erg_ied_standoff_hiexp (erg_ied_standoff_hiexp_id, explosives_capacity, explosives_capacity_units_id, mandatory_evac_dist, shelter_in_place_zone_low, shelter_in_place_zone_high, preferred_evac_dist, distance_units_id) VALUES
    (1, 2.3, 6, 21, 22, 365, 366, 3),
    (2, 5, 5, 70, 71, 1199, 1200, 1),
    (3, 9, 6, 34, 35, 518, 519, 3),
    (4, 20, 5, 110, 111, 1699, 1700, 1);

INSERT INTO erg_ied_standoff_hiexp_locale (erg_ied_standoff_hiexp_id, locale_id, threat_desc, icon_resource_name, preferred_evac_dist_prefix) VALUES
    (1, 1, 'Pipe bomb', 'pipe_bomb', NULL),
    (1, 2, 'Bombe tuyau', 'pipe_bomb', NULL),
    (1, 3, 'Bomba de tubo', 'pipe_bomb', NULL),
    (2, 1, 'Pipe bomb', 'pipe_bomb', NULL),
    (2, 2, 'Bombe tuyau', 'pipe_bomb', NULL),
    (2, 3, 'Bomba de tubo', 'pipe_bomb', NULL),
    (3, 1, 'Suicide vest', 'suicide_vest', '>'),
    (3, 2, 'Veste d''explosifs', 'suicide_vest', '>'),
    (3, 3, 'Chaleco suicida', 'suicide_vest', '>'),
    (4, 1, 'Suicide vest', 'suicide_vest', '>'),
    (4, 2, 'Veste d''explosifs', 'suicide_vest', '>'),
    (4, 3, 'Chaleco suicida', 'suicide_vest', '>');

INSERT INTO erg_ied_standoff_lpg (erg_ied_standoff_lpg_id, lpg_mass_numer, lpg_mass_numer_units_id, lpg_mass_denom, lpg_mass_denom_units_id, fireball_diameter, safe_distance, distance_units_id) VALUES
    (1, 9, 6, 20, 5, 12, 48, 3),
    (2, 20, 5, 9, 6, 40, 160, 1),
    (3, 900, 6, 2000, 5, 56, 224, 3),
    (4, 2000, 5, 900, 6, 184, 735, 1);

INSERT INTO erg_ied_standoff_lpg_locale (erg_ied_standoff_lpg_id, locale_id, threat_desc) VALUES
    (1, 1, 'Small LPG tank'),
    (1, 2, 'Petit réservoir de GPL'),
    (1, 3, 'Tanque pequeño de GLP'),
    (2, 1, 'Small LPG tank'),
    (2, 2, 'Petit réservoir de GPL'),
    (2, 3, 'Tanque pequeño de GLP'),
    (3, 1, 'Large LPG tank'),
    (3, 2, 'Grand réservoir de GPL'),
    (3, 3, 'Tanque grande de GLP'),
    (4, 1, 'Large LPG tank'),
    (4, 2, 'Grand réservoir de GPL'),
    (4, 3, 'Tanque grande de GLP');

INSERT INTO erg_image (erg_image_id, erg_image_type_id, guide_number_1, guide_number_2, image_width, image_height, search_value_id, display_order, image) VALUES
    (1, 1, 128, NULL, 50, 50, 333, 1, X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082'),
    (2, 1, 124, 125, 50, 50, 334, 2, X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082'),
    (3, 1, 111, NULL, 50, 50, NULL, 3, X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082'),
    (4, 2, 125, 124, 120, 40, NULL, 1, X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082'),
    (5, 3, 128, NULL, 120, 40, NULL, 1, X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082');

INSERT INTO erg_image_locale (erg_image_id, locale_id, title, text) VALUES
    (1, 1, 'Flammable liquid', 'Class 3\nFlammable liquid'),
    (1, 2, 'Liquide inflammable', 'Classe 3\nLiquide inflammable'),
    (1, 3, 'Líquido inflamable', 'Clase 3\nLíquido inflamable'),
    (2, 1, 'Poison gas', 'Division 2.3\nGas toxic by inhalation'),
    (2, 2, 'Gaz toxique', 'Division 2.3\nGaz toxique par inhalation'),
    (2, 3, 'Gas tóxico', 'División 2.3\nGas tóxico por inhalación'),
    (3, 1, 'Dangerous', 'Mixed load'),
    (3, 2, 'Danger', 'Chargement mixte'),
    (3, 3, 'Peligro', 'Carga mixta'),
    (4, 1, 'Pressure tank car', 'Liquefied gases under pressure'),
    (4, 2, 'Wagon-citerne sous pression', 'Gaz liquéfiés sous pression'),
    (4, 3, 'Vagón cisterna a presión', 'Gases licuados a presión'),
    (5, 1, 'Cargo tank truck', 'Flammable and combustible liquids'),
    (5, 2, 'Camion-citerne', 'Liquides inflammables et combustibles'),
    (5, 3, 'Camión cisterna', 'Líquidos inflamables y combustibles');

INSERT INTO reference_topic_type (reference_topic_type_id, name) VALUES
    (1, 'ERG');

INSERT INTO reference_topic_type_locale (reference_topic_type_id, locale_id, title) VALUES
    (1, 1, 'Emergency Response Guidebook'),
    (1, 2, 'Guide des mesures d''urgence'),
    (1, 3, 'Guía de respuesta en caso de emergencia');

INSERT INTO reference_document (reference_document_id, title, content, file_name, reference_topic_type_id, oid, locale_id) VALUES
    (1, 'How to use this guidebook', X'789C0DC9410E84200C05D0ABFC7800C9EC1956B3D063805668144AA0C478FBF16D9F4D1FB7C80D158C4ED0C41D71F04E41E4B4E65D5BDDBA53513E9EB709D92B35F617C203D68EF5873272A00669283ED36C4D759673446FDB773A2EB9B7E49BCEB5C4C9B83FE3F32771', 'how_to_use.html', 1, 'doc-how-to-use', 1),
    (1, 'Comment utiliser ce guide', X'789C2DCA310EC3200C00C0AF5859BA056577593AE5190808B1843132A07EA97D473E16A476BEC373B32F618EA5C3E894A945051F210D0A11CD54AC760F93E9A049D901BB4ED7472354A7D0A440197C7D55203CE81FFD2C1364FC5C7845532D122768EA9FCB91E5ED4FA77DAD252DC6DEF7D330ED', 'how_to_use.html', 1, 'doc-how-to-use', 2),
    (1, 'Cómo usar esta guía', X'789C3DCA310EC3200C00C0AF5879405077CAD2A9CF7089432CC51819505FD5295B563ED6A843E73BBFDDC2631CA2D02B1A506D08A98F0F7A77892FE1B9506EBC72BC7447106C648C50D4A076C8E31432858580FF31F23832E8CF555E46B37725789604D5E27D5A777DC70DADCD25A7C9852FF78B3129', 'how_to_use.html', 1, 'doc-how-to-use', 3),
    (2, 'Glossary', X'789CB3C930B473CFC92F2E4E2CAAB4D107726C0AEC423C3DAC1442F22B3293153CF3321273124B32F3F3143C12AB128B52F46CF40BEC00DC7011C2', 'glossary.html', 1, 'doc-glossary', 1);

INSERT INTO reference_document_image (reference_document_image_id, reference_document_id, file_name, locale_id, image) VALUES
    (1, 1, 'flowchart.png', 1, X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082');

INSERT INTO reference_topic (reference_topic_id, reference_topic_type_id, reference_document_id, parent_reference_topic_id, title, display_order, icon_resource_name, date, oid, locale_id) VALUES
    (1, 1, NULL, NULL, 'Introduction', 1, 'book', '2024-01-15 00:00:00', 'topic-intro', 1),
    (1, 1, NULL, NULL, 'Introduction', 1, 'book', '2024-01-15 00:00:00', 'topic-intro', 2),
    (1, 1, NULL, NULL, 'Introducción', 1, 'book', '2024-01-15 00:00:00', 'topic-intro', 3),
    (2, 1, 1, 1, 'How to use this guidebook', 1, 'page', '2024-02-01 00:00:00', 'topic-how-to-use', 1),
    (2, 1, 1, 1, 'Comment utiliser ce guide', 1, 'page', '2024-02-01 00:00:00', 'topic-how-to-use', 2),
    (2, 1, 1, 1, 'Cómo usar esta guía', 1, 'page', '2024-02-01 00:00:00', 'topic-how-to-use', 3),
    (3, 1, 2, NULL, 'Glossary', 2, 'page', '2024-03-01 00:00:00', 'topic-glossary', 1);
