-- A small Access file for the stand-ins: `sqlite3 sample.mdb < stubs/sample.sql`.
-- MSysForms holds the form designs (sizes in twips, colours as Access colour numbers), the
-- t_zzw_* tables the WDatabase metadata, and t_order / t_order_line some data.

create table MSysForms (FormName text, Parent text, ControlType text, Name text, Caption text,
    "Left" integer, Top integer, Width integer, Height integer, DefaultView integer,
    BackColor integer, ForeColor integer, BackStyle integer, BorderColor integer, BorderWidth integer,
    BorderStyle integer, TextAlign integer, FontSize integer, ControlSource text, RowSource text,
    ColumnWidths text, Locked yesno, Visible yesno, TabIndex integer, Format text, Tag text,
    ScrollBars integer, ControlTipText text, OptionValue integer, SourceObject text);

-- f_main: the main window, one control of each kind
insert into MSysForms (FormName, ControlType, Name, Caption, Width, DefaultView) values
    ('f_main', 'Form', 'f_main', 'Orders', 9000, 0);
insert into MSysForms (FormName, ControlType, Name, Height, BackColor) values
    ('f_main', 'Section', 'FormHeader', 720, 3368601),
    ('f_main', 'Section', 'Detail', 7200, 16777215);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, "Left", Top, Width, Height,
    BackStyle, BackColor, ForeColor, TextAlign, FontSize) values
    ('f_main', 'FormHeader', 'Label', 'lbl_title', 'Orders', 150, 150, 3000, 450, 1, 65535, 255, 2, 12);
insert into MSysForms (FormName, Parent, ControlType, Name, ControlSource, "Left", Top, Width, Height,
    TabIndex, TextAlign, Format, Tag, ScrollBars, Locked, Visible, BackStyle, ForeColor, FontSize) values
    ('f_main', 'Detail', 'TextBox', 'txt_var', '=[varchar_20]', 1500, 150, 3000, 300, 0, 1, null, 'code', null, null, null, null, null, null),
    ('f_main', 'Detail', 'TextBox', 'amount', 'amount', 1500, 600, 1500, 300, 1, 3, 'Currency', null, null, null, null, null, null, null),
    ('f_main', 'Detail', 'TextBox', 'txt_customer_label', 'customer', 4800, 600, 3000, 300, 2, 1, null, null, null, null, null, 0, 8421504, 9),
    ('f_main', 'Detail', 'TextBox', 'note', 'note', 1500, 1050, 6000, 900, 3, 1, null, null, 2, 1, 0, null, null, null);
insert into MSysForms (FormName, Parent, ControlType, Name, ControlSource, RowSource, ColumnWidths,
    "Left", Top, Width, Height, TabIndex) values
    ('f_main', 'Detail', 'ComboBox', 'cbo_customer', 'customer_id', 'q_customer', '0;1440;2880', 1500, 2100, 3000, 300, 4);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, ControlTipText, "Left", Top, Width, Height) values
    ('f_main', 'Detail', 'CommandButton', 'cmd_save', 'Save', 'Save', 6600, 150, 1500, 450);
insert into MSysForms (FormName, Parent, ControlType, Name, "Left", Top, Width, Height) values
    ('f_main', 'Detail', 'CheckBox', 'paid', 6600, 2100, 300, 300);
insert into MSysForms (FormName, Parent, ControlType, Name, "Left", Top, Width, Height,
    BackColor, BackStyle, BorderColor, BorderWidth, BorderStyle) values
    ('f_main', 'Detail', 'Rectangle', 'rct_frame', 75, 2550, 8850, 1500, 15790320, 1, 8421504, 3, 1);
insert into MSysForms (FormName, Parent, ControlType, Name, "Left", Top, Width, Height, OptionValue) values
    ('f_main', 'Detail', 'OptionGroup', 'grp_pay', 150, 2700, 3000, 1200, null),
    ('f_main', 'Detail', 'OptionButton', 'grp_pay_cash', 300, 2850, 1500, 300, 1),
    ('f_main', 'Detail', 'OptionButton', 'grp_pay_card', 300, 3300, 1500, 300, 2),
    ('f_main', 'Detail', 'TabControl', 'tab_main', 3300, 2700, 5400, 1200, null);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, "Left", Top, Width, Height) values
    ('f_main', 'tab_main', 'Page', 'pg_detail', 'Detail', 3375, 3075, 5250, 750),
    ('f_main', 'tab_main', 'Page', 'pg_more', 'More', 3375, 3075, 5250, 750);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, ControlSource, "Left", Top, Width, Height) values
    ('f_main', 'pg_detail', 'TextBox', 'remark', null, 'remark', 3450, 3150, 4500, 300),
    ('f_main', 'pg_more', 'Label', 'lbl_more', 'More', null, 3450, 3450, 1500, 300);
insert into MSysForms (FormName, Parent, ControlType, Name, SourceObject, "Left", Top, Width, Height) values
    ('f_main', 'Detail', 'SubForm', 'sub_lines', 'f_order_lines', 150, 4200, 6000, 1800),
    ('f_main', 'Detail', 'SubForm', 'sub_ship', 'f_order_ship', 6300, 4200, 2700, 1800);

-- f_order_lines: a datasheet subform (DefaultView 2): header labels, a check box, then fields
insert into MSysForms (FormName, ControlType, Name, Caption, Width, DefaultView) values
    ('f_order_lines', 'Form', 'f_order_lines', 'Lines', 6000, 2);
insert into MSysForms (FormName, ControlType, Name, Height, BackColor) values
    ('f_order_lines', 'Section', 'FormHeader', 300, 0),
    ('f_order_lines', 'Section', 'Detail', 300, 16777215);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, ControlSource, "Left", Top, Width, Height, Format) values
    ('f_order_lines', 'FormHeader', 'Label', 'lbl_sel', '', null, 0, 0, 300, 300, null),
    ('f_order_lines', 'FormHeader', 'Label', 'lbl_item', 'Item', null, 1200, 0, 3000, 300, null),
    ('f_order_lines', 'FormHeader', 'Label', 'lbl_line_no', 'Line', null, 300, 0, 900, 300, null),
    ('f_order_lines', 'Detail', 'CheckBox', 'sel', null, null, 0, 0, 300, 300, null),
    ('f_order_lines', 'Detail', 'TextBox', 'item', null, 'item', 1200, 0, 3000, 300, null),
    ('f_order_lines', 'Detail', 'TextBox', 'line_no', null, 'line_no', 300, 0, 900, 300, '0');

-- f_order_ship: a single-form subform (DefaultView 0), flattened into f_main
insert into MSysForms (FormName, ControlType, Name, Caption, Width, DefaultView) values
    ('f_order_ship', 'Form', 'f_order_ship', 'Shipping', 2700, 0);
insert into MSysForms (FormName, ControlType, Name, Height, BackColor) values
    ('f_order_ship', 'Section', 'Detail', 1800, 16777215);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, ControlSource, "Left", Top, Width, Height) values
    ('f_order_ship', 'Detail', 'Label', 'lbl_ship', 'Ship to', null, 0, 0, 1200, 300),
    ('f_order_ship', 'Detail', 'TextBox', 'ship_to', null, 'ship_to', 0, 300, 2700, 300);

-- f_other: not a main window
insert into MSysForms (FormName, ControlType, Name, Caption, Width, DefaultView) values
    ('f_other', 'Form', 'f_other', 'Other', 3000, 0);
insert into MSysForms (FormName, ControlType, Name, Height, BackColor) values
    ('f_other', 'Section', 'Detail', 1440, 16777215);
insert into MSysForms (FormName, Parent, ControlType, Name, Caption, "Left", Top, Width, Height) values
    ('f_other', 'Detail', 'Label', 'lbl_other', 'Other', 150, 150, 1500, 300);

-- WDatabase metadata
create table t_zzw_w05_form (form_name varchar(64) primary key, form_cat_code varchar(1), query_name varchar(64),
    key_table_name varchar(64), key_field_name varchar(64), form_type_code varchar(16), edit_mode_sw yesno);
insert into t_zzw_w05_form values
    ('f_main', 'M', 'q_order', 't_order', 'order_no', 'edit', 0),
    ('f_order_lines', 'S', 'q_order_lines', 't_order_line', 'line_no', 'list', 1),
    ('f_order_ship', 'S', 'q_order', 't_order', 'order_no', 'edit', 0),
    ('f_other', 'D', 'q_other', 't_other', 'id', 'view', 0);

create table t_zzw_w21_button (me varchar(64), button_name varchar(64), icon_code varchar(32),
    color_code varchar(32), tooltip varchar(255));
insert into t_zzw_w21_button values ('f_main', 'cmd_save', 'save', 'primary', 'Save the order');

create table t_zzw_w03_query_field (efc_query_name varchar(64), field_name varchar(64), seq_no integer,
    field_type varchar(32));
insert into t_zzw_w03_query_field values
    ('q_customer', 'customer_id', 1, 'Long Integer'),
    ('q_customer', 'customer_code', 2, 'Text'),
    ('q_customer', 'customer_name', 3, 'Text'),
    ('q_order_lines', 'item', 2, 'Text'),
    ('q_order_lines', 'line_no', 1, 'Long Integer');

create table t_zzw_w13_combo (control_name varchar(64), control_source varchar(64), q_query_name varchar(64),
    q_display_field varchar(64), q_bound_field varchar(64));
insert into t_zzw_w13_combo values ('cbo_customer', 'customer_id', 'q_customer_active', 'customer_name', 'customer_id');

create table t_zzw_w12_key_jump (main_form_name varchar(64), source_key varchar(64), jump_to_key varchar(64),
    jump_to_form varchar(64));
insert into t_zzw_w12_key_jump values ('f_order_lines', 'line_no', 'line_no', 'f_order_line');

create table t_zzw_w02_table_field (field_name varchar(64), field_size integer, field_type varchar(32));
insert into t_zzw_w02_table_field values ('amount', 8, 'Currency'), ('ship_to', 100, 'Text');

create table t_zzw_w06_form_field (form_name varchar(64), control_name varchar(64), label_style_sw yesno,
    rich_text_sw yesno);
insert into t_zzw_w06_form_field values ('f_main', 'txt_customer_label', 1, 0), ('f_main', 'note', 0, 1);

-- data
create table t_order (order_no varchar(20) primary key, customer text(40), amount currency,
    order_date datetime, paid yesno not null default 0);
create index ix_order_customer on t_order (customer, order_date);
insert into t_order values ('A-001', 'Acme', 120.5, '2026-01-05', 1), ('A-002', 'Birch', 80, '2026-01-06', 0);

create table t_order_line (order_no varchar(20), line_no integer, item text(50));
insert into t_order_line values ('A-001', 1, 'Bolts'), ('A-001', 2, 'Nuts');
