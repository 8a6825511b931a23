-- Example rows for a database made from schema.sql: sqlite3 wire.db < schema.sql < example.sql
INSERT INTO std_standard (is_user_tech, is_user_tech_name, is_oem_strategy_name, steppedTypeId, number_of_cuts, findRA, average_feed_mm) VALUES
    (1, 'DEF', '', 1, 3, 0.8, 4.5),
    (1, 'FINE', '', 1, 5, 0.4, 2.0),
    (1, 'POCKET', '', 4, 1, 1.6, 6.0),
    (0, 'NOT_SET', 'OEM_HARD', 0, 2, 1.2, 5.0);

INSERT INTO tech_scheme_standard (unique_index, scheme_name, scheme_is_user_tech_name, scheme_extra_str_01, scheme_number_of_cuts, scheme_wire_type, scheme_wire_dia, scheme_feedrate, scheme_mat_type, scheme_height, scheme_base_value_01, scheme_extra_clearance, scheme_colour, scheme_colour_transparency, scheme_final_surface, scheme_summary, scheme_comment, scheme_machine_model, scheme_nozzle_position, scheme_mat_key, scheme_wire_key) VALUES
    (1, 'Brass_3_0.250_Steel_20.000', 'DEF', '', 3, 'Brass', '0.250', '4.5', 'Steel', '20.000', '10.000', '0.000', 16711680, 0, '0.8', 'Roughing', '', 'Classic', '0.000', 10000, 1000),
    (2, 'Brass_5_0.250_Steel_40.000', 'FINE', '', 5, 'Brass', '0.250', '2.0', 'Steel', '40.000', '10.000', '0.000', 65280, 0, '0.4', 'Finishing', '', 'Classic', '0.000', 10000, 1000),
    (3, 'Coated_3_0.300_Alu_20.500', 'DEF', 'POCKET', 3, 'Coated', '0.300', '4.5', 'Alu', '20.500', '10.000', '5.000', 255, 127, '0.8', '', 'Pocket', 'Classic', '0.000', 20000, 2000);

INSERT INTO aux_modelseting_acvision_new_generation_from_techlistsxml (models_name, wire_table, tech_current_table) VALUES
    ('CLASSIC', 'acvision_wires_classic', 'acvision_techs_classic');

INSERT INTO acvision_wires_classic (wire_1_oem_name, enabled) VALUES ('Brass', 1), ('Coated', 1), ('Old', 0);

INSERT INTO acvision_techs_classic (is_user_tech, is_user_tech_name) VALUES (1, 'DEF');
