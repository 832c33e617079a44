#pragma warning disable 1591

namespace MobileBanking.Droid {
	
	
	/// <summary>
	///  Wrapper nested class for static resource handles
	/// </summary>
	public partial class Resource {
		
		public class Drawable {
			
			// aapt resource value: 0x7f080006
			public const int abc_ab_share_pack_mtrl_alpha = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int abc_action_bar_item_background_material = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int abc_btn_borderless_material = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int abc_btn_check_material = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int abc_btn_check_material_anim = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int abc_btn_check_to_on_mtrl_000 = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int abc_btn_check_to_on_mtrl_015 = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int abc_btn_colored_material = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int abc_btn_default_mtrl_shape = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int abc_btn_radio_material = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int abc_btn_radio_material_anim = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int abc_btn_radio_to_on_mtrl_000 = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int abc_btn_radio_to_on_mtrl_015 = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int abc_cab_background_internal_bg = 2131230741;
			
			// aapt resource value: 0x7f080016
			public const int abc_cab_background_top_material = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int abc_cab_background_top_mtrl_alpha = 2131230743;
			
			// aapt resource value: 0x7f080018
			public const int abc_control_background_material = 2131230744;
			
			// aapt resource value: 0x7f080019
			public const int abc_dialog_material_background = 2131230745;
			
			// aapt resource value: 0x7f08001a
			public const int abc_edit_text_material = 2131230746;
			
			// aapt resource value: 0x7f08001b
			public const int abc_ic_ab_back_material = 2131230747;
			
			// aapt resource value: 0x7f08001c
			public const int abc_ic_arrow_drop_right_black_24dp = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int abc_ic_clear_material = 2131230749;
			
			// aapt resource value: 0x7f08001e
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131230750;
			
			// aapt resource value: 0x7f08001f
			public const int abc_ic_go_search_api_material = 2131230751;
			
			// aapt resource value: 0x7f080020
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int abc_ic_menu_cut_mtrl_alpha = 2131230753;
			
			// aapt resource value: 0x7f080022
			public const int abc_ic_menu_overflow_material = 2131230754;
			
			// aapt resource value: 0x7f080023
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int abc_ic_menu_share_mtrl_alpha = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int abc_ic_search_api_material = 2131230758;
			
			// aapt resource value: 0x7f080027
			public const int abc_ic_voice_search_api_material = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int abc_item_background_holo_dark = 2131230760;
			
			// aapt resource value: 0x7f080029
			public const int abc_item_background_holo_light = 2131230761;
			
			// aapt resource value: 0x7f08002a
			public const int abc_list_divider_material = 2131230762;
			
			// aapt resource value: 0x7f08002b
			public const int abc_list_divider_mtrl_alpha = 2131230763;
			
			// aapt resource value: 0x7f08002c
			public const int abc_list_focused_holo = 2131230764;
			
			// aapt resource value: 0x7f08002d
			public const int abc_list_longpressed_holo = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int abc_list_pressed_holo_dark = 2131230766;
			
			// aapt resource value: 0x7f08002f
			public const int abc_list_pressed_holo_light = 2131230767;
			
			// aapt resource value: 0x7f080030
			public const int abc_list_selector_background_transition_holo_dark = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int abc_list_selector_background_transition_holo_light = 2131230769;
			
			// aapt resource value: 0x7f080032
			public const int abc_list_selector_disabled_holo_dark = 2131230770;
			
			// aapt resource value: 0x7f080033
			public const int abc_list_selector_disabled_holo_light = 2131230771;
			
			// aapt resource value: 0x7f080034
			public const int abc_list_selector_holo_dark = 2131230772;
			
			// aapt resource value: 0x7f080035
			public const int abc_list_selector_holo_light = 2131230773;
			
			// aapt resource value: 0x7f080036
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131230774;
			
			// aapt resource value: 0x7f080037
			public const int abc_popup_background_mtrl_mult = 2131230775;
			
			// aapt resource value: 0x7f080038
			public const int abc_ratingbar_indicator_material = 2131230776;
			
			// aapt resource value: 0x7f080039
			public const int abc_ratingbar_material = 2131230777;
			
			// aapt resource value: 0x7f08003a
			public const int abc_ratingbar_small_material = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int abc_scrubber_control_off_mtrl_alpha = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131230780;
			
			// aapt resource value: 0x7f08003d
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131230781;
			
			// aapt resource value: 0x7f08003e
			public const int abc_scrubber_primary_mtrl_alpha = 2131230782;
			
			// aapt resource value: 0x7f08003f
			public const int abc_scrubber_track_mtrl_alpha = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int abc_seekbar_thumb_material = 2131230784;
			
			// aapt resource value: 0x7f080041
			public const int abc_seekbar_tick_mark_material = 2131230785;
			
			// aapt resource value: 0x7f080042
			public const int abc_seekbar_track_material = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int abc_spinner_mtrl_am_alpha = 2131230787;
			
			// aapt resource value: 0x7f080044
			public const int abc_spinner_textfield_background_material = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int abc_star_black_48dp = 2131230789;
			
			// aapt resource value: 0x7f080046
			public const int abc_star_half_black_48dp = 2131230790;
			
			// aapt resource value: 0x7f080047
			public const int abc_switch_thumb_material = 2131230791;
			
			// aapt resource value: 0x7f080048
			public const int abc_switch_track_mtrl_alpha = 2131230792;
			
			// aapt resource value: 0x7f080049
			public const int abc_tab_indicator_material = 2131230793;
			
			// aapt resource value: 0x7f08004a
			public const int abc_tab_indicator_mtrl_alpha = 2131230794;
			
			// aapt resource value: 0x7f08004f
			public const int abc_textfield_activated_mtrl_alpha = 2131230799;
			
			// aapt resource value: 0x7f080050
			public const int abc_textfield_default_mtrl_alpha = 2131230800;
			
			// aapt resource value: 0x7f080051
			public const int abc_textfield_search_activated_mtrl_alpha = 2131230801;
			
			// aapt resource value: 0x7f080052
			public const int abc_textfield_search_default_mtrl_alpha = 2131230802;
			
			// aapt resource value: 0x7f080053
			public const int abc_textfield_search_material = 2131230803;
			
			// aapt resource value: 0x7f08004b
			public const int abc_text_cursor_material = 2131230795;
			
			// aapt resource value: 0x7f08004c
			public const int abc_text_select_handle_left_mtrl = 2131230796;
			
			// aapt resource value: 0x7f08004d
			public const int abc_text_select_handle_middle_mtrl = 2131230797;
			
			// aapt resource value: 0x7f08004e
			public const int abc_text_select_handle_right_mtrl = 2131230798;
			
			// aapt resource value: 0x7f080054
			public const int abc_vector_test = 2131230804;
			
			// aapt resource value: 0x7f080055
			public const int avd_hide_password = 2131230805;
			
			// aapt resource value: 0x7f080056
			public const int avd_show_password = 2131230806;
			
			// aapt resource value: 0x7f080057
			public const int bank = 2131230807;
			
			// aapt resource value: 0x7f080058
			public const int btn_checkbox_checked_mtrl = 2131230808;
			
			// aapt resource value: 0x7f080059
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131230809;
			
			// aapt resource value: 0x7f08005a
			public const int btn_checkbox_unchecked_mtrl = 2131230810;
			
			// aapt resource value: 0x7f08005b
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131230811;
			
			// aapt resource value: 0x7f08005c
			public const int btn_radio_off_mtrl = 2131230812;
			
			// aapt resource value: 0x7f08005d
			public const int btn_radio_off_to_on_mtrl_animation = 2131230813;
			
			// aapt resource value: 0x7f08005e
			public const int btn_radio_on_mtrl = 2131230814;
			
			// aapt resource value: 0x7f08005f
			public const int btn_radio_on_to_off_mtrl_animation = 2131230815;
			
			// aapt resource value: 0x7f080060
			public const int camera = 2131230816;
			
			// aapt resource value: 0x7f080061
			public const int check_back = 2131230817;
			
			// aapt resource value: 0x7f080062
			public const int check_front = 2131230818;
			
			// aapt resource value: 0x7f080063
			public const int common_full_open_on_phone = 2131230819;
			
			// aapt resource value: 0x7f080064
			public const int common_google_signin_btn_icon_dark = 2131230820;
			
			// aapt resource value: 0x7f080065
			public const int common_google_signin_btn_icon_dark_focused = 2131230821;
			
			// aapt resource value: 0x7f080066
			public const int common_google_signin_btn_icon_dark_normal = 2131230822;
			
			// aapt resource value: 0x7f080067
			public const int common_google_signin_btn_icon_dark_normal_background = 2131230823;
			
			// aapt resource value: 0x7f080068
			public const int common_google_signin_btn_icon_disabled = 2131230824;
			
			// aapt resource value: 0x7f080069
			public const int common_google_signin_btn_icon_light = 2131230825;
			
			// aapt resource value: 0x7f08006a
			public const int common_google_signin_btn_icon_light_focused = 2131230826;
			
			// aapt resource value: 0x7f08006b
			public const int common_google_signin_btn_icon_light_normal = 2131230827;
			
			// aapt resource value: 0x7f08006c
			public const int common_google_signin_btn_icon_light_normal_background = 2131230828;
			
			// aapt resource value: 0x7f08006d
			public const int common_google_signin_btn_text_dark = 2131230829;
			
			// aapt resource value: 0x7f08006e
			public const int common_google_signin_btn_text_dark_focused = 2131230830;
			
			// aapt resource value: 0x7f08006f
			public const int common_google_signin_btn_text_dark_normal = 2131230831;
			
			// aapt resource value: 0x7f080070
			public const int common_google_signin_btn_text_dark_normal_background = 2131230832;
			
			// aapt resource value: 0x7f080071
			public const int common_google_signin_btn_text_disabled = 2131230833;
			
			// aapt resource value: 0x7f080072
			public const int common_google_signin_btn_text_light = 2131230834;
			
			// aapt resource value: 0x7f080073
			public const int common_google_signin_btn_text_light_focused = 2131230835;
			
			// aapt resource value: 0x7f080074
			public const int common_google_signin_btn_text_light_normal = 2131230836;
			
			// aapt resource value: 0x7f080075
			public const int common_google_signin_btn_text_light_normal_background = 2131230837;
			
			// aapt resource value: 0x7f080076
			public const int design_fab_background = 2131230838;
			
			// aapt resource value: 0x7f080077
			public const int design_ic_visibility = 2131230839;
			
			// aapt resource value: 0x7f080078
			public const int design_ic_visibility_off = 2131230840;
			
			// aapt resource value: 0x7f080079
			public const int design_password_eye = 2131230841;
			
			// aapt resource value: 0x7f08007a
			public const int design_snackbar_background = 2131230842;
			
			// aapt resource value: 0x7f08007b
			public const int fingerprint_dialog_error = 2131230843;
			
			// aapt resource value: 0x7f08007c
			public const int fingerprint_dialog_fp_icon = 2131230844;
			
			// aapt resource value: 0x7f08007d
			public const int flash = 2131230845;
			
			// aapt resource value: 0x7f08007e
			public const int googleg_disabled_color_18 = 2131230846;
			
			// aapt resource value: 0x7f08007f
			public const int googleg_standard_color_18 = 2131230847;
			
			// aapt resource value: 0x7f080080
			public const int hide = 2131230848;
			
			// aapt resource value: 0x7f080081
			public const int ic_arrow_down_24dp = 2131230849;
			
			// aapt resource value: 0x7f080082
			public const int ic_clock_black_24dp = 2131230850;
			
			// aapt resource value: 0x7f080083
			public const int ic_keyboard_black_24dp = 2131230851;
			
			// aapt resource value: 0x7f080084
			public const int ic_mtrl_checked_circle = 2131230852;
			
			// aapt resource value: 0x7f080085
			public const int ic_mtrl_chip_checked_black = 2131230853;
			
			// aapt resource value: 0x7f080086
			public const int ic_mtrl_chip_checked_circle = 2131230854;
			
			// aapt resource value: 0x7f080087
			public const int ic_mtrl_chip_close_circle = 2131230855;
			
			// aapt resource value: 0x7f080088
			public const int launch = 2131230856;
			
			// aapt resource value: 0x7f080089
			public const int launch_screen = 2131230857;
			
			// aapt resource value: 0x7f08008a
			public const int login_bg = 2131230858;
			
			// aapt resource value: 0x7f08008b
			public const int material_cursor_drawable = 2131230859;
			
			// aapt resource value: 0x7f08008c
			public const int material_ic_calendar_black_24dp = 2131230860;
			
			// aapt resource value: 0x7f08008d
			public const int material_ic_clear_black_24dp = 2131230861;
			
			// aapt resource value: 0x7f08008e
			public const int material_ic_edit_black_24dp = 2131230862;
			
			// aapt resource value: 0x7f08008f
			public const int material_ic_keyboard_arrow_left_black_24dp = 2131230863;
			
			// aapt resource value: 0x7f080090
			public const int material_ic_keyboard_arrow_next_black_24dp = 2131230864;
			
			// aapt resource value: 0x7f080091
			public const int material_ic_keyboard_arrow_previous_black_24dp = 2131230865;
			
			// aapt resource value: 0x7f080092
			public const int material_ic_keyboard_arrow_right_black_24dp = 2131230866;
			
			// aapt resource value: 0x7f080093
			public const int material_ic_menu_arrow_down_black_24dp = 2131230867;
			
			// aapt resource value: 0x7f080094
			public const int material_ic_menu_arrow_up_black_24dp = 2131230868;
			
			// aapt resource value: 0x7f080095
			public const int menu_light = 2131230869;
			
			// aapt resource value: 0x7f080096
			public const int mtrl_dialog_background = 2131230870;
			
			// aapt resource value: 0x7f080097
			public const int mtrl_dropdown_arrow = 2131230871;
			
			// aapt resource value: 0x7f080098
			public const int mtrl_ic_arrow_drop_down = 2131230872;
			
			// aapt resource value: 0x7f080099
			public const int mtrl_ic_arrow_drop_up = 2131230873;
			
			// aapt resource value: 0x7f08009a
			public const int mtrl_ic_cancel = 2131230874;
			
			// aapt resource value: 0x7f08009b
			public const int mtrl_ic_error = 2131230875;
			
			// aapt resource value: 0x7f08009c
			public const int mtrl_navigation_bar_item_background = 2131230876;
			
			// aapt resource value: 0x7f08009d
			public const int mtrl_popupmenu_background = 2131230877;
			
			// aapt resource value: 0x7f08009e
			public const int mtrl_popupmenu_background_dark = 2131230878;
			
			// aapt resource value: 0x7f08009f
			public const int mtrl_tabs_default_indicator = 2131230879;
			
			// aapt resource value: 0x7f0800a0
			public const int navigation_empty_icon = 2131230880;
			
			// aapt resource value: 0x7f0800a1
			public const int notification_action_background = 2131230881;
			
			// aapt resource value: 0x7f0800a2
			public const int notification_bg = 2131230882;
			
			// aapt resource value: 0x7f0800a3
			public const int notification_bg_low = 2131230883;
			
			// aapt resource value: 0x7f0800a4
			public const int notification_bg_low_normal = 2131230884;
			
			// aapt resource value: 0x7f0800a5
			public const int notification_bg_low_pressed = 2131230885;
			
			// aapt resource value: 0x7f0800a6
			public const int notification_bg_normal = 2131230886;
			
			// aapt resource value: 0x7f0800a7
			public const int notification_bg_normal_pressed = 2131230887;
			
			// aapt resource value: 0x7f0800a8
			public const int notification_icon_background = 2131230888;
			
			// aapt resource value: 0x7f0800a9
			public const int notification_template_icon_bg = 2131230889;
			
			// aapt resource value: 0x7f0800aa
			public const int notification_template_icon_low_bg = 2131230890;
			
			// aapt resource value: 0x7f0800ab
			public const int notification_tile_bg = 2131230891;
			
			// aapt resource value: 0x7f0800ac
			public const int notify_panel_notification_icon_bg = 2131230892;
			
			// aapt resource value: 0x7f0800ad
			public const int preference_list_divider_material = 2131230893;
			
			// aapt resource value: 0x7f0800ae
			public const int show = 2131230894;
			
			// aapt resource value: 0x7f0800af
			public const int sleep = 2131230895;
			
			// aapt resource value: 0x7f0800b0
			public const int take_photo = 2131230896;
			
			// aapt resource value: 0x7f0800b1
			public const int test_custom_background = 2131230897;
			
			// aapt resource value: 0x7f0800b2
			public const int tooltip_frame_dark = 2131230898;
			
			// aapt resource value: 0x7f0800b3
			public const int tooltip_frame_light = 2131230899;
			
			// aapt resource value: 0x7f0800b4
			public const int transfer = 2131230900;

			// aapt resource value: 0x7f0800b5
			public const int eye_hide = 2131230901;

			// aapt resource value: 0x7f0800b6
			public const int eye_show = 2131230902;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
	}
}
#pragma warning restore 1591
