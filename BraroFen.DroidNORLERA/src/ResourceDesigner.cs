#pragma warning disable 1591

namespace BraroFen.DroidNORLERA {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public class Drawable {
			
			public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
			
			public const int abc_action_bar_item_background_material = 2131165191;
			
			public const int abc_btn_borderless_material = 2131165192;
			
			public const int abc_btn_check_material = 2131165193;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2131165194;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2131165195;
			
			public const int abc_btn_colored_material = 2131165196;
			
			public const int abc_btn_default_mtrl_shape = 2131165197;
			
			public const int abc_btn_radio_material = 2131165198;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2131165199;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2131165200;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131165201;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131165202;
			
			public const int abc_cab_background_internal_bg = 2131165203;
			
			public const int abc_cab_background_top_material = 2131165204;
			
			public const int abc_cab_background_top_mtrl_alpha = 2131165205;
			
			public const int abc_control_background_material = 2131165206;
			
			public const int abc_dialog_material_background = 2131165207;
			
			public const int abc_edit_text_material = 2131165208;
			
			public const int abc_ic_ab_back_material = 2131165209;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2131165210;
			
			public const int abc_ic_clear_material = 2131165211;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131165212;
			
			public const int abc_ic_go_search_api_material = 2131165213;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165214;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2131165215;
			
			public const int abc_ic_menu_overflow_material = 2131165216;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165217;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131165218;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2131165219;
			
			public const int abc_ic_search_api_material = 2131165220;
			
			public const int abc_ic_star_black_16dp = 2131165221;
			
			public const int abc_ic_star_black_36dp = 2131165222;
			
			public const int abc_ic_star_black_48dp = 2131165223;
			
			public const int abc_ic_star_half_black_16dp = 2131165224;
			
			public const int abc_ic_star_half_black_36dp = 2131165225;
			
			public const int abc_ic_star_half_black_48dp = 2131165226;
			
			public const int abc_ic_voice_search_api_material = 2131165227;
			
			public const int abc_item_background_holo_dark = 2131165228;
			
			public const int abc_item_background_holo_light = 2131165229;
			
			public const int abc_list_divider_material = 2131165230;
			
			public const int abc_list_divider_mtrl_alpha = 2131165231;
			
			public const int abc_list_focused_holo = 2131165232;
			
			public const int abc_list_longpressed_holo = 2131165233;
			
			public const int abc_list_pressed_holo_dark = 2131165234;
			
			public const int abc_list_pressed_holo_light = 2131165235;
			
			public const int abc_list_selector_background_transition_holo_dark = 2131165236;
			
			public const int abc_list_selector_background_transition_holo_light = 2131165237;
			
			public const int abc_list_selector_disabled_holo_dark = 2131165238;
			
			public const int abc_list_selector_disabled_holo_light = 2131165239;
			
			public const int abc_list_selector_holo_dark = 2131165240;
			
			public const int abc_list_selector_holo_light = 2131165241;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131165242;
			
			public const int abc_popup_background_mtrl_mult = 2131165243;
			
			public const int abc_ratingbar_indicator_material = 2131165244;
			
			public const int abc_ratingbar_material = 2131165245;
			
			public const int abc_ratingbar_small_material = 2131165246;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2131165247;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165248;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165249;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2131165250;
			
			public const int abc_scrubber_track_mtrl_alpha = 2131165251;
			
			public const int abc_seekbar_thumb_material = 2131165252;
			
			public const int abc_seekbar_tick_mark_material = 2131165253;
			
			public const int abc_seekbar_track_material = 2131165254;
			
			public const int abc_spinner_mtrl_am_alpha = 2131165255;
			
			public const int abc_spinner_textfield_background_material = 2131165256;
			
			public const int abc_switch_thumb_material = 2131165257;
			
			public const int abc_switch_track_mtrl_alpha = 2131165258;
			
			public const int abc_tab_indicator_material = 2131165259;
			
			public const int abc_tab_indicator_mtrl_alpha = 2131165260;
			
			public const int abc_textfield_activated_mtrl_alpha = 2131165268;
			
			public const int abc_textfield_default_mtrl_alpha = 2131165269;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2131165270;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2131165271;
			
			public const int abc_textfield_search_material = 2131165272;
			
			public const int abc_text_cursor_material = 2131165261;
			
			public const int abc_text_select_handle_left_mtrl_dark = 2131165262;
			
			public const int abc_text_select_handle_left_mtrl_light = 2131165263;
			
			public const int abc_text_select_handle_middle_mtrl_dark = 2131165264;
			
			public const int abc_text_select_handle_middle_mtrl_light = 2131165265;
			
			public const int abc_text_select_handle_right_mtrl_dark = 2131165266;
			
			public const int abc_text_select_handle_right_mtrl_light = 2131165267;
			
			public const int abc_vector_test = 2131165273;
			
			public const int account_activity = 2131165274;
			
			public const int account_activity_grey_64 = 2131165275;
			
			public const int ad16 = 2131165276;
			
			public const int add_contacts = 2131165277;
			
			public const int address = 2131165278;
			
			public const int alarm3 = 2131165279;
			
			public const int alarm_32 = 2131165280;
			
			public const int already_registered = 2131165281;
			
			public const int arrow_32 = 2131165282;
			
			public const int atm = 2131165283;
			
			public const int avd_hide_password = 2131165284;
			
			public const int avd_show_password = 2131165285;
			
			public const int back_64 = 2131165286;
			
			public const int background_img_check_balance = 2131165287;
			
			public const int background_pic3 = 2131165288;
			
			public const int barcode_24 = 2131165289;
			
			public const int bill_64 = 2131165290;
			
			public const int bill_payment_64 = 2131165291;
			
			public const int blur_image = 2131165292;
			
			public const int bmobile = 2131165293;
			
			public const int bmobile_64 = 2131165294;
			
			public const int branch = 2131165295;
			
			public const int calendar_32 = 2131165296;
			
			public const int calendar_bg_selector = 2131165297;
			
			public const int cancel_32 = 2131165298;
			
			public const int chat = 2131165299;
			
			public const int check_bal_grey_64 = 2131165300;
			
			public const int cheq_req = 2131165301;
			
			public const int cheq_request = 2131165302;
			
			public const int chk_bal_64 = 2131165303;
			
			public const int common_full_open_on_phone = 2131165304;
			
			public const int common_google_signin_btn_icon_dark = 2131165305;
			
			public const int common_google_signin_btn_icon_dark_focused = 2131165306;
			
			public const int common_google_signin_btn_icon_dark_normal = 2131165307;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2131165308;
			
			public const int common_google_signin_btn_icon_disabled = 2131165309;
			
			public const int common_google_signin_btn_icon_light = 2131165310;
			
			public const int common_google_signin_btn_icon_light_focused = 2131165311;
			
			public const int common_google_signin_btn_icon_light_normal = 2131165312;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2131165313;
			
			public const int common_google_signin_btn_text_dark = 2131165314;
			
			public const int common_google_signin_btn_text_dark_focused = 2131165315;
			
			public const int common_google_signin_btn_text_dark_normal = 2131165316;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2131165317;
			
			public const int common_google_signin_btn_text_disabled = 2131165318;
			
			public const int common_google_signin_btn_text_light = 2131165319;
			
			public const int common_google_signin_btn_text_light_focused = 2131165320;
			
			public const int common_google_signin_btn_text_light_normal = 2131165321;
			
			public const int common_google_signin_btn_text_light_normal_background = 2131165322;
			
			public const int compass_64 = 2131165323;
			
			public const int creditunionlogo = 2131165324;
			
			public const int default_user_128 = 2131165325;
			
			public const int design_bottom_navigation_item_background = 2131165326;
			
			public const int design_fab_background = 2131165327;
			
			public const int design_ic_visibility = 2131165328;
			
			public const int design_ic_visibility_off = 2131165329;
			
			public const int design_password_eye = 2131165330;
			
			public const int design_snackbar_background = 2131165331;
			
			public const int digicel_64 = 2131165332;
			
			public const int digicellogo = 2131165333;
			
			public const int document = 2131165334;
			
			public const int down_arrow = 2131165335;
			
			public const int down_arrow_32_white = 2131165336;
			
			public const int down_arrow_64 = 2131165337;
			
			public const int envelope_33 = 2131165338;
			
			public const int googleg_disabled_color_18 = 2131165339;
			
			public const int googleg_standard_color_18 = 2131165340;
			
			public const int HidePass = 2131165341;
			
			public const int history_64 = 2131165342;
			
			public const int home_64 = 2131165344;
			
			public const int home_page = 2131165345;
			
			public const int hour_indicator = 2131165346;
			
			public const int home = 2131165343;
			
			public const int ic_errorstatus = 2131165347;
			
			public const int ic_mtrl_chip_checked_black = 2131165348;
			
			public const int ic_mtrl_chip_checked_circle = 2131165349;
			
			public const int ic_mtrl_chip_close_circle = 2131165350;
			
			public const int ic_successstatus = 2131165351;
			
			public const int Icon = 2131165352;
			
			public const int info_3 = 2131165353;
			
			public const int info_64 = 2131165354;
			
			public const int key = 2131165355;
			
			public const int key3 = 2131165356;
			
			public const int launcher_foreground = 2131165357;
			
			public const int letter_d_24 = 2131165358;
			
			public const int letter_f_24 = 2131165359;
			
			public const int letter_l_24 = 2131165360;
			
			public const int letter_request = 2131165361;
			
			public const int letter_s_24 = 2131165362;
			
			public const int lock_24 = 2131165363;
			
			public const int manage_payees = 2131165364;
			
			public const int map = 2131165365;
			
			public const int mobile_top_up_064 = 2131165366;
			
			public const int mobile_top_up_grey_64 = 2131165367;
			
			public const int mobile_transfer_64 = 2131165368;
			
			public const int mobile_transfer_64_grey = 2131165369;
			
			public const int more_options = 2131165370;
			
			public const int mtrl_snackbar_background = 2131165371;
			
			public const int mtrl_tabs_default_indicator = 2131165372;
			
			public const int navigation_empty_icon = 2131165373;
			
			public const int notification_action_background = 2131165374;
			
			public const int notification_bg = 2131165375;
			
			public const int notification_bg_low = 2131165376;
			
			public const int notification_bg_low_normal = 2131165377;
			
			public const int notification_bg_low_pressed = 2131165378;
			
			public const int notification_bg_normal = 2131165379;
			
			public const int notification_bg_normal_pressed = 2131165380;
			
			public const int notification_icon_background = 2131165381;
			
			public const int notification_template_icon_bg = 2131165382;
			
			public const int notification_template_icon_low_bg = 2131165383;
			
			public const int notification_tile_bg = 2131165384;
			
			public const int notify_panel_notification_icon_bg = 2131165385;
			
			public const int online_payment_64 = 2131165386;
			
			public const int pay_bill_64_grey = 2131165387;
			
			public const int pay_loan = 2131165388;
			
			public const int pay_loan_64 = 2131165389;
			
			public const int pay_loan_64_grey = 2131165390;
			
			public const int phone = 2131165391;
			
			public const int phone3 = 2131165392;
			
			public const int phone_reg = 2131165393;
			
			public const int plus_32 = 2131165394;
			
			public const int plus_symbol_24 = 2131165395;
			
			public const int reg = 2131165396;
			
			public const int request_letter_64 = 2131165397;
			
			public const int right_arrow_32 = 2131165398;
			
			public const int right_arrow_32_black = 2131165399;
			
			public const int right_arrow_64 = 2131165400;
			
			public const int roundedbg = 2131165401;
			
			public const int roundedbgdark = 2131165402;
			
			public const int selected_circle = 2131165403;
			
			public const int settings_64 = 2131165404;
			
			public const int ShowPass = 2131165405;
			
			public const int sideMenuLogo = 2131165406;
			
			public const int smartphone_64 = 2131165407;
			
			public const int tooltip_frame_dark = 2131165408;
			
			public const int tooltip_frame_light = 2131165409;
			
			public const int topUp = 2131165410;
			
			public const int transfer_064 = 2131165411;
			
			public const int transfer_64 = 2131165412;
			
			public const int transfer_funds = 2131165413;
			
			public const int transfer_funds_grey_64 = 2131165414;
			
			public const int unable_to_verify = 2131165415;
			
			public const int unplug = 2131165416;
			
			public const int unselected_circle = 2131165417;
			
			public const int user = 2131165418;
			
			public const int user3 = 2131165419;
			
			public const int user_128 = 2131165420;
			
			public const int user_green_128 = 2131165421;
			
			public const int users_green_128 = 2131165422;
			
			public const int eye_view_select = 2131165423;
			
			public const int visibility = 2131165424;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			public const int action0 = 2131230726;
			
			public const int actions = 2131230744;
			
			public const int action_bar = 2131230727;
			
			public const int action_bar_activity_content = 2131230728;
			
			public const int action_bar_container = 2131230729;
			
			public const int action_bar_root = 2131230730;
			
			public const int action_bar_spinner = 2131230731;
			
			public const int action_bar_subtitle = 2131230732;
			
			public const int action_bar_title = 2131230733;
			
			public const int action_container = 2131230734;
			
			public const int action_context_bar = 2131230735;
			
			public const int action_divider = 2131230736;
			
			public const int action_image = 2131230737;
			
			public const int action_menu_divider = 2131230738;
			
			public const int action_menu_presenter = 2131230739;
			
			public const int action_mode_bar = 2131230740;
			
			public const int action_mode_bar_stub = 2131230741;
			
			public const int action_mode_close_button = 2131230742;
			
			public const int action_text = 2131230743;
			
			public const int activity_chooser_view_content = 2131230745;
			
			public const int add = 2131230746;
			
			public const int adjust_height = 2131230747;
			
			public const int adjust_width = 2131230748;
			
			public const int alertTitle = 2131230749;
			
			public const int all = 2131230750;
			
			public const int ALT = 2131230720;
			
			public const int always = 2131230751;
			
			public const int async = 2131230752;
			
			public const int auto = 2131230753;
			
			public const int beginning = 2131230754;
			
			public const int blocking = 2131230755;
			
			public const int bottom = 2131230756;
			
			public const int bottomtab_navarea = 2131230757;
			
			public const int bottomtab_tabbar = 2131230758;
			
			public const int browser_actions_header_text = 2131230759;
			
			public const int browser_actions_menu_item_icon = 2131230760;
			
			public const int browser_actions_menu_item_text = 2131230761;
			
			public const int browser_actions_menu_items = 2131230762;
			
			public const int browser_actions_menu_view = 2131230763;
			
			public const int buttonPanel = 2131230764;
			
			public const int calendar_grid = 2131230765;
			
			public const int calendar_view = 2131230766;
			
			public const int cancel_action = 2131230767;
			
			public const int center = 2131230768;
			
			public const int center_horizontal = 2131230769;
			
			public const int center_vertical = 2131230770;
			
			public const int checkbox = 2131230771;
			
			public const int chronometer = 2131230772;
			
			public const int clip_horizontal = 2131230773;
			
			public const int clip_vertical = 2131230774;
			
			public const int collapseActionView = 2131230775;
			
			public const int container = 2131230776;
			
			public const int content = 2131230777;
			
			public const int contentFrame = 2131230778;
			
			public const int contentPanel = 2131230779;
			
			public const int coordinator = 2131230780;
			
			public const int CTRL = 2131230721;
			
			public const int custom = 2131230781;
			
			public const int customPanel = 2131230782;
			
			public const int dark = 2131230783;
			
			public const int decor_content_parent = 2131230784;
			
			public const int default_activity_button = 2131230785;
			
			public const int design_bottom_sheet = 2131230786;
			
			public const int design_menu_item_action_area = 2131230787;
			
			public const int design_menu_item_action_area_stub = 2131230788;
			
			public const int design_menu_item_text = 2131230789;
			
			public const int design_navigation_view = 2131230790;
			
			public const int disableHome = 2131230791;
			
			public const int edit_query = 2131230792;
			
			public const int end = 2131230793;
			
			public const int end_padder = 2131230794;
			
			public const int enterAlways = 2131230795;
			
			public const int enterAlwaysCollapsed = 2131230796;
			
			public const int exitUntilCollapsed = 2131230797;
			
			public const int expand_activities_button = 2131230798;
			
			public const int expanded_menu = 2131230799;
			
			public const int fill = 2131230800;
			
			public const int fill_horizontal = 2131230801;
			
			public const int fill_vertical = 2131230802;
			
			public const int filled = 2131230803;
			
			public const int @fixed = 2131230804;
			
			public const int flyoutcontent_appbar = 2131230805;
			
			public const int flyoutcontent_recycler = 2131230806;
			
			public const int forever = 2131230807;
			
			public const int FUNCTION = 2131230722;
			
			public const int ghost_view = 2131230808;
			
			public const int group_divider = 2131230809;
			
			public const int home = 2131230810;
			
			public const int homeAsUp = 2131230811;
			
			public const int hybrid = 2131230812;
			
			public const int icon = 2131230813;
			
			public const int icon_group = 2131230814;
			
			public const int icon_only = 2131230815;
			
			public const int ifRoom = 2131230816;
			
			public const int image = 2131230817;
			
			public const int info = 2131230818;
			
			public const int italic = 2131230819;
			
			public const int item_touch_helper_previous_elevation = 2131230820;
			
			public const int labeled = 2131230821;
			
			public const int largeLabel = 2131230822;
			
			public const int left = 2131230823;
			
			public const int left_arrow = 2131230824;
			
			public const int light = 2131230825;
			
			public const int line1 = 2131230826;
			
			public const int line3 = 2131230827;
			
			public const int listMode = 2131230828;
			
			public const int list_item = 2131230829;
			
			public const int loadingImage = 2131230830;
			
			public const int loadingProgressBar = 2131230831;
			
			public const int loadingProgressWheel = 2131230832;
			
			public const int main_appbar = 2131230833;
			
			public const int main_tablayout = 2131230834;
			
			public const int main_toolbar = 2131230835;
			
			public const int main_viewpager = 2131230836;
			
			public const int masked = 2131230837;
			
			public const int media_actions = 2131230838;
			
			public const int message = 2131230839;
			
			public const int META = 2131230723;
			
			public const int middle = 2131230840;
			
			public const int mini = 2131230841;
			
			public const int mtrl_child_content_container = 2131230842;
			
			public const int mtrl_internal_children_alpha_tag = 2131230843;
			
			public const int multiply = 2131230844;
			
			public const int navigation_header_container = 2131230845;
			
			public const int never = 2131230846;
			
			public const int none = 2131230847;
			
			public const int normal = 2131230848;
			
			public const int notification_background = 2131230849;
			
			public const int notification_main_column = 2131230850;
			
			public const int notification_main_column_container = 2131230851;
			
			public const int outline = 2131230852;
			
			public const int parallax = 2131230853;
			
			public const int parentPanel = 2131230854;
			
			public const int parent_matrix = 2131230855;
			
			public const int pin = 2131230856;
			
			public const int progress_circular = 2131230857;
			
			public const int progress_horizontal = 2131230858;
			
			public const int radio = 2131230859;
			
			public const int right = 2131230860;
			
			public const int right_arrow = 2131230861;
			
			public const int right_icon = 2131230862;
			
			public const int right_side = 2131230863;
			
			public const int satellite = 2131230864;
			
			public const int save_image_matrix = 2131230865;
			
			public const int save_non_transition_alpha = 2131230866;
			
			public const int save_scale_type = 2131230867;
			
			public const int screen = 2131230868;
			
			public const int scroll = 2131230869;
			
			public const int scrollIndicatorDown = 2131230870;
			
			public const int scrollIndicatorUp = 2131230871;
			
			public const int scrollView = 2131230872;
			
			public const int scrollable = 2131230873;
			
			public const int search_badge = 2131230874;
			
			public const int search_bar = 2131230875;
			
			public const int search_button = 2131230876;
			
			public const int search_close_btn = 2131230877;
			
			public const int search_edit_frame = 2131230878;
			
			public const int search_go_btn = 2131230879;
			
			public const int search_mag_icon = 2131230880;
			
			public const int search_plate = 2131230881;
			
			public const int search_src_text = 2131230882;
			
			public const int search_voice_btn = 2131230883;
			
			public const int select_dialog_listview = 2131230884;
			
			public const int selected = 2131230885;
			
			public const int shellcontent_appbar = 2131230886;
			
			public const int shellcontent_toolbar = 2131230887;
			
			public const int SHIFT = 2131230724;
			
			public const int shortcut = 2131230888;
			
			public const int showCustom = 2131230889;
			
			public const int showHome = 2131230890;
			
			public const int showTitle = 2131230891;
			
			public const int sliding_tabs = 2131230892;
			
			public const int smallLabel = 2131230893;
			
			public const int snackbar_action = 2131230894;
			
			public const int snackbar_text = 2131230895;
			
			public const int snap = 2131230896;
			
			public const int snapMargins = 2131230897;
			
			public const int spacer = 2131230898;
			
			public const int split_action_bar = 2131230899;
			
			public const int src_atop = 2131230900;
			
			public const int src_in = 2131230901;
			
			public const int src_over = 2131230902;
			
			public const int standard = 2131230903;
			
			public const int start = 2131230904;
			
			public const int status_bar_latest_event_content = 2131230905;
			
			public const int stretch = 2131230906;
			
			public const int submenuarrow = 2131230907;
			
			public const int submit_area = 2131230908;
			
			public const int SYM = 2131230725;
			
			public const int tabMode = 2131230909;
			
			public const int tag_transition_group = 2131230910;
			
			public const int tag_unhandled_key_event_manager = 2131230911;
			
			public const int tag_unhandled_key_listeners = 2131230912;
			
			public const int terrain = 2131230913;
			
			public const int text = 2131230914;
			
			public const int text2 = 2131230915;
			
			public const int textSpacerNoButtons = 2131230916;
			
			public const int textSpacerNoTitle = 2131230917;
			
			public const int textStart = 2131230918;
			
			public const int textViewStatus = 2131230919;
			
			public const int text_input_password_toggle = 2131230920;
			
			public const int textinput_counter = 2131230921;
			
			public const int textinput_error = 2131230922;
			
			public const int textinput_helper_text = 2131230923;
			
			public const int time = 2131230924;
			
			public const int title = 2131230925;
			
			public const int titleDividerNoCustom = 2131230926;
			
			public const int title_template = 2131230927;
			
			public const int toolbar = 2131230928;
			
			public const int top = 2131230929;
			
			public const int topPanel = 2131230930;
			
			public const int touch_outside = 2131230931;
			
			public const int transition_current_scene = 2131230932;
			
			public const int transition_layout_save = 2131230933;
			
			public const int transition_position = 2131230934;
			
			public const int transition_scene_layoutid_cache = 2131230935;
			
			public const int transition_transform = 2131230936;
			
			public const int uniform = 2131230937;
			
			public const int unlabeled = 2131230938;
			
			public const int up = 2131230939;
			
			public const int useLogo = 2131230940;
			
			public const int view_offset_helper = 2131230941;
			
			public const int visible = 2131230942;
			
			public const int wide = 2131230943;
			
			public const int withText = 2131230944;
			
			public const int wrap_content = 2131230945;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131296256;
			
			public const int abc_config_activityShortDur = 2131296257;
			
			public const int app_bar_elevation_anim_duration = 2131296258;
			
			public const int bottom_sheet_slide_duration = 2131296259;
			
			public const int cancel_button_image_alpha = 2131296260;
			
			public const int config_tooltipAnimTime = 2131296261;
			
			public const int design_snackbar_text_max_lines = 2131296262;
			
			public const int design_tab_indicator_anim_duration_ms = 2131296263;
			
			public const int google_play_services_version = 2131296264;
			
			public const int hide_password_duration = 2131296265;
			
			public const int mtrl_btn_anim_delay_ms = 2131296266;
			
			public const int mtrl_btn_anim_duration_ms = 2131296267;
			
			public const int mtrl_chip_anim_duration = 2131296268;
			
			public const int mtrl_tab_indicator_anim_duration_ms = 2131296269;
			
			public const int show_password_duration = 2131296270;
			
			public const int status_bar_notification_info_maxnum = 2131296271;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			public const int mtrl_fast_out_linear_in = 2131361792;
			
			public const int mtrl_fast_out_slow_in = 2131361793;
			
			public const int mtrl_linear = 2131361794;
			
			public const int mtrl_linear_out_slow_in = 2131361795;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public class Layout {
			
			public const int abc_action_bar_title_item = 2131427328;
			
			public const int abc_action_bar_up_container = 2131427329;
			
			public const int abc_action_menu_item_layout = 2131427330;
			
			public const int abc_action_menu_layout = 2131427331;
			
			public const int abc_action_mode_bar = 2131427332;
			
			public const int abc_action_mode_close_item_material = 2131427333;
			
			public const int abc_activity_chooser_view = 2131427334;
			
			public const int abc_activity_chooser_view_list_item = 2131427335;
			
			public const int abc_alert_dialog_button_bar_material = 2131427336;
			
			public const int abc_alert_dialog_material = 2131427337;
			
			public const int abc_alert_dialog_title_material = 2131427338;
			
			public const int abc_cascading_menu_item_layout = 2131427339;
			
			public const int abc_dialog_title_material = 2131427340;
			
			public const int abc_expanded_menu_layout = 2131427341;
			
			public const int abc_list_menu_item_checkbox = 2131427342;
			
			public const int abc_list_menu_item_icon = 2131427343;
			
			public const int abc_list_menu_item_layout = 2131427344;
			
			public const int abc_list_menu_item_radio = 2131427345;
			
			public const int abc_popup_menu_header_item_layout = 2131427346;
			
			public const int abc_popup_menu_item_layout = 2131427347;
			
			public const int abc_screen_content_include = 2131427348;
			
			public const int abc_screen_simple = 2131427349;
			
			public const int abc_screen_simple_overlay_action_mode = 2131427350;
			
			public const int abc_screen_toolbar = 2131427351;
			
			public const int abc_search_dropdown_item_icons_2line = 2131427352;
			
			public const int abc_search_view = 2131427353;
			
			public const int abc_select_dialog_material = 2131427354;
			
			public const int abc_tooltip = 2131427355;
			
			public const int BottomTabLayout = 2131427356;
			
			public const int browser_actions_context_menu_page = 2131427357;
			
			public const int browser_actions_context_menu_row = 2131427358;
			
			public const int calendar_pager_layout = 2131427359;
			
			public const int calendar_picker = 2131427360;
			
			public const int design_bottom_navigation_item = 2131427361;
			
			public const int design_bottom_sheet_dialog = 2131427362;
			
			public const int design_layout_snackbar = 2131427363;
			
			public const int design_layout_snackbar_include = 2131427364;
			
			public const int design_layout_tab_icon = 2131427365;
			
			public const int design_layout_tab_text = 2131427366;
			
			public const int design_menu_item_action_area = 2131427367;
			
			public const int design_navigation_item = 2131427368;
			
			public const int design_navigation_item_header = 2131427369;
			
			public const int design_navigation_item_separator = 2131427370;
			
			public const int design_navigation_item_subheader = 2131427371;
			
			public const int design_navigation_menu = 2131427372;
			
			public const int design_navigation_menu_item = 2131427373;
			
			public const int design_text_input_password_icon = 2131427374;
			
			public const int dialog = 2131427375;
			
			public const int FlyoutContent = 2131427376;
			
			public const int loading = 2131427377;
			
			public const int loadingimage = 2131427378;
			
			public const int loadingprogress = 2131427379;
			
			public const int month = 2131427380;
			
			public const int mtrl_layout_snackbar = 2131427381;
			
			public const int mtrl_layout_snackbar_include = 2131427382;
			
			public const int notification_action = 2131427383;
			
			public const int notification_action_tombstone = 2131427384;
			
			public const int notification_media_action = 2131427385;
			
			public const int notification_media_cancel_action = 2131427386;
			
			public const int notification_template_big_media = 2131427387;
			
			public const int notification_template_big_media_custom = 2131427388;
			
			public const int notification_template_big_media_narrow = 2131427389;
			
			public const int notification_template_big_media_narrow_custom = 2131427390;
			
			public const int notification_template_custom_big = 2131427391;
			
			public const int notification_template_icon_group = 2131427392;
			
			public const int notification_template_lines_media = 2131427393;
			
			public const int notification_template_media = 2131427394;
			
			public const int notification_template_media_custom = 2131427395;
			
			public const int notification_template_part_chronometer = 2131427396;
			
			public const int notification_template_part_time = 2131427397;
			
			public const int RootLayout = 2131427398;
			
			public const int select_dialog_item_material = 2131427399;
			
			public const int select_dialog_multichoice_material = 2131427400;
			
			public const int select_dialog_singlechoice_material = 2131427401;
			
			public const int ShellContent = 2131427402;
			
			public const int support_simple_spinner_dropdown_item = 2131427403;
			
			public const int Tabbar = 2131427404;
			
			public const int Toolbar = 2131427405;
			
			public const int week = 2131427406;
			
			public const int zxingscanneractivitylayout = 2131427407;
			
			public const int zxingscannerfragmentlayout = 2131427408;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Mipmap {
			
			public const int ic_launcher = 2131492864;
			
			public const int icon = 2131492865;
			
			public const int icon_round = 2131492866;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
	}
}
#pragma warning restore 1591
