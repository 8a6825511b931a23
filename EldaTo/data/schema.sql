-- Tables of the host CAM program's database that EldaTo reads and writes.
-- Declared types give the .NET types Form1 casts to: INTEGER Int64, INT Int32, TEXT String.
-- Make a database: sqlite3 wire.db < schema.sql

-- Technology templates (EldaTo's table_name); lengths are millimetre text
CREATE TABLE tech_scheme_standard (
    unique_index INTEGER PRIMARY KEY,
    scheme_name TEXT NOT NULL DEFAULT '',
    scheme_is_user_tech INT NOT NULL DEFAULT 1,
    scheme_is_user_tech_name TEXT NOT NULL DEFAULT '',
    scheme_extra_str_01 TEXT NOT NULL DEFAULT '',
    scheme_number_of_cuts INT NOT NULL DEFAULT 1,
    scheme_wire_type TEXT NOT NULL DEFAULT '',
    scheme_wire_dia TEXT NOT NULL DEFAULT '0.000',
    scheme_feedrate TEXT NOT NULL DEFAULT '',
    scheme_mat_type TEXT NOT NULL DEFAULT '',
    scheme_height TEXT NOT NULL DEFAULT '0.000',
    scheme_base_type INT NOT NULL DEFAULT 0,
    scheme_base_value_01 TEXT NOT NULL DEFAULT '0.000',
    scheme_extra_clearance TEXT NOT NULL DEFAULT '0.000',
    scheme_colour INT NOT NULL DEFAULT 8224125,
    scheme_colour_transparency INT NOT NULL DEFAULT 0,
    scheme_colour_shininess INT NOT NULL DEFAULT 127,
    scheme_final_surface TEXT NOT NULL DEFAULT '',
    scheme_summary TEXT NOT NULL DEFAULT '',
    scheme_comment TEXT NOT NULL DEFAULT '',
    scheme_machine_model TEXT NOT NULL DEFAULT '',
    scheme_nozzle_position TEXT NOT NULL DEFAULT '0.000',
    scheme_initial_units_converted_is_mm INT NOT NULL DEFAULT 0,
    scheme_mat_key INT NOT NULL DEFAULT 0,
    scheme_wire_key INT NOT NULL DEFAULT 0
);

-- Technologies of the machine (EldaTo's machine_table_name): user technologies have
-- is_user_tech 1 and a name, OEM ones is_user_tech 0, is_user_tech_name 'NOT_SET' and a
-- strategy name; on AcVision steppedTypeId is 1 (user main), 4 (user pocket), 0 (OEM main)
-- or 2 (OEM pocket)
CREATE TABLE std_standard (
    is_user_tech INT NOT NULL DEFAULT 1,
    is_user_tech_name TEXT NOT NULL DEFAULT '',
    is_oem_strategy_name TEXT NOT NULL DEFAULT '',
    steppedTypeId INT NOT NULL DEFAULT 0,
    number_of_cuts INT NOT NULL DEFAULT 1,
    findRA REAL NOT NULL DEFAULT 0,
    average_feed_mm REAL NOT NULL DEFAULT 0
);

-- AcVision: the wire and technology tables of each machine model (CLASSIC, CHALLENGE, ...)
CREATE TABLE aux_modelseting_acvision_new_generation_from_techlistsxml (
    models_name TEXT NOT NULL,
    wire_table TEXT NOT NULL,
    tech_current_table TEXT NOT NULL
);

-- AcVision: the shape of a wire table and a technology table that the settings table names
CREATE TABLE acvision_wires_classic (
    wire_1_oem_name TEXT NOT NULL,
    enabled INT NOT NULL DEFAULT 1
);

CREATE TABLE acvision_techs_classic (
    is_user_tech INT NOT NULL DEFAULT 1,
    is_user_tech_name TEXT NOT NULL
);
