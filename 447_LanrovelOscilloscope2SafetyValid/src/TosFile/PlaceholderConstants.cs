/*
 * Holds a flat table of string constants. With one exception, each constant's value repeats its
 * own identifier, so code can refer to these keys by a name the compiler checks instead of by a
 * literal. The keys fall into prefix families (fr_, off_, res_, tb_) plus a few unprefixed ones,
 * and the class has no behavior or state beyond them.
 */
namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and only code in the same assembly
    /// can use these names. As const fields, the values are copied into calling code at compile
    /// time, so a changed literal takes effect only after the callers are rebuilt.
    /// </summary>
    class PlaceholderConstants
    {

        /// <summary>
        /// Numbered fr_ keys come as series 1 to 4 (sls here, slp below). Nothing builds these
        /// names from an index, so a fifth entry would need its own constant.
        /// </summary>
        public const string fr_sls1 = "fr_sls1";
        public const string fr_sls2 = "fr_sls2";
        public const string fr_sls3 = "fr_sls3";
        public const string fr_sls4 = "fr_sls4";

        public const string fr_sms = "fr_sms";

        public const string fr_sdi = "fr_sdi";

        /// <summary>
        /// The two sli variants, std and spcl, reappear under res_ with the same suffixes, but
        /// under tb_ they become SLI_standard_op and SLI_special_op, so the spellings are not
        /// interchangeable between families.
        /// </summary>
        public const string fr_sli_std = "fr_sli_std";
        public const string fr_sli_spcl = "fr_sli_spcl";


        public const string fr_slp1 = "fr_slp1";
        public const string fr_slp2 = "fr_slp2";
        public const string fr_slp3 = "fr_slp3";
        public const string fr_slp4 = "fr_slp4";


        public const string fr_pdss = "fr_pdss";

        /// <summary>
        /// off_ keys only partly mirror fr_: shom, sca, sbc and sos appear here with no fr_
        /// counterpart, and there is no off_sms or off_sls.
        /// </summary>
        public const string off_shom_pos_shp = "off_shom_pos_shp";
        public const string off_shom_pos_mh = "off_shom_pos_mh";
        public const string off_shom_neg = "off_shom_neg";
        public const string off_shom_neg_irsirl = "off_shom_neg_irsirl";
        public const string off_sca1 = "off_sca1";
        public const string off_sca2 = "off_sca2";
        public const string off_sca3 = "off_sca3";
        public const string off_sca4 = "off_sca4";
        public const string off_slp1 = "off_slp1";
        public const string off_slp2 = "off_slp2";
        public const string off_slp3 = "off_slp3";
        public const string off_slp4 = "off_slp4";
        public const string off_pdss_pos = "off_pdss_pos";
        public const string off_sbc = "off_sbc";

        public const string off_2_encoder_system = "off_2_encoder_system";

        public const string off_sos = "off_sos";

        public const string off_sli = "off_sli";

        public const string off_sdi = "off_sdi";

        /// <summary>
        /// res_ covers most fr_ and off_ names, but off_sli becomes the two keys sli_std and
        /// sli_spcl here. res_n_safe, res_ssm, res_pdss_speed, res_dv1, res_dv2 and res_oms have no
        /// fr_ or off_ counterpart.
        /// </summary>
        public const string res_n_safe = "res_n_safe";
        public const string res_sos = "res_sos";
        public const string res_sls1 = "res_sls1";
        public const string res_sls2 = "res_sls2";
        public const string res_sls3 = "res_sls3";
        public const string res_sls4 = "res_sls4";
        public const string res_sms = "res_sms";
        public const string res_ssm = "res_ssm";
        public const string res_sli_std = "res_sli_std";
        public const string res_sli_spcl = "res_sli_spcl";
        public const string res_sdi = "res_sdi";
        public const string res_shom_pos_shp = "res_shom_pos_shp";
        public const string res_shom_pos_mh = "res_shom_pos_mh";
        public const string res_shom_neg = "res_shom_neg";
        public const string res_shom_neg_irsirl = "res_shom_neg_irsirl";
        public const string res_sca1 = "res_sca1";
        public const string res_sca2 = "res_sca2";
        public const string res_sca3 = "res_sca3";
        public const string res_sca4 = "res_sca4";
        public const string res_slp1 = "res_slp1";
        public const string res_slp2 = "res_slp2";
        public const string res_slp3 = "res_slp3";
        public const string res_slp4 = "res_slp4";
        public const string res_pdss_pos = "res_pdss_pos";
        public const string res_pdss_speed = "res_pdss_speed";
        public const string res_dv1 = "res_dv1";
        public const string res_dv2 = "res_dv2";
        public const string res_oms = "res_oms";
        public const string res_sbc = "res_sbc";
        public const string res_2_encoder_system = "res_2_encoder_system";

        /// <summary>
        /// tb_ keys use upper-case names and split many entries by direction (pos/neg). SLS and SDI
        /// split further by dec/acc, giving four keys per entry, while SBC splits into app and rel
        /// instead.
        /// </summary>
        public const string tb_STO = "tb_STO";
        public const string tb_SS1 = "tb_SS1";
        public const string tb_SSE = "tb_SSE";
        public const string tb_SS2 = "tb_SS2";
        public const string tb_SOS = "tb_SOS";
        public const string tb_SLS1_pos_dec = "tb_SLS1_pos_dec";
        public const string tb_SLS2_pos_dec = "tb_SLS2_pos_dec";
        public const string tb_SLS1_pos_acc = "tb_SLS1_pos_acc";
        public const string tb_SLS2_pos_acc = "tb_SLS2_pos_acc";
        public const string tb_SLS1_neg_dec = "tb_SLS1_neg_dec";
        public const string tb_SLS1_neg_acc = "tb_SLS1_neg_acc";
        public const string tb_SLS2_neg_dec = "tb_SLS2_neg_dec";
        public const string tb_SLS2_neg_acc = "tb_SLS2_neg_acc";
        public const string tb_SLS3_pos_dec = "tb_SLS3_pos_dec";
        public const string tb_SLS4_pos_dec = "tb_SLS4_pos_dec";
        public const string tb_SLS3_pos_acc = "tb_SLS3_pos_acc";
        public const string tb_SLS4_pos_acc = "tb_SLS4_pos_acc";
        public const string tb_SLS3_neg_dec = "tb_SLS3_neg_dec";
        public const string tb_SLS3_neg_acc = "tb_SLS3_neg_acc";
        public const string tb_SLS4_neg_dec = "tb_SLS4_neg_dec";
        public const string tb_SLS4_neg_acc = "tb_SLS4_neg_acc";
        public const string tb_AIS = "tb_AIS";
        public const string tb_SSM = "tb_SSM";
        public const string tb_SMS_pos = "tb_SMS_pos";
        public const string tb_SMS_neg = "tb_SMS_neg";
        public const string tb_SLI_standard_op = "tb_SLI_standard_op";
        public const string tb_SLI_special_op = "tb_SLI_special_op";
        public const string tb_SDI_pos_dec = "tb_SDI_pos_dec";
        public const string tb_SDI_pos_acc = "tb_SDI_pos_acc";
        public const string tb_SDI_neg_dec = "tb_SDI_neg_dec";
        public const string tb_SDI_neg_acc = "tb_SDI_neg_acc";
        public const string tb_SCA1 = "tb_SCA1";
        public const string tb_SCA2 = "tb_SCA2";
        public const string tb_SCA3 = "tb_SCA3";
        public const string tb_SCA4 = "tb_SCA4";
        public const string tb_SLP1_pos = "tb_SLP1_pos";
        public const string tb_SLP1_neg = "tb_SLP1_neg";
        public const string tb_SLP2_pos = "tb_SLP2_pos";
        public const string tb_SLP2_neg = "tb_SLP2_neg";
        public const string tb_SLP3_pos = "tb_SLP3_pos";
        public const string tb_SLP3_neg = "tb_SLP3_neg";
        public const string tb_SLP4_pos = "tb_SLP4_pos";
        public const string tb_SLP4_neg = "tb_SLP4_neg";
        public const string tb_OMS = "tb_OMS";
        public const string tb_RMS = "tb_RMS";
        public const string tb_SHom_pos_shp = "tb_SHom_pos_shp";
        public const string tb_SHom_pos_mh = "tb_SHom_pos_mh";
        public const string tb_SHom_neg = "tb_SHom_neg";
        public const string tb_PDSS_pos = "tb_PDSS_pos";
        public const string tb_PDSS_neg = "tb_PDSS_neg";
        public const string tb_SBC_app = "tb_SBC_app";
        public const string tb_SBC_rel = "tb_SBC_rel";
        /// <summary>
        /// This is the only constant whose value differs from its identifier: the string has an
        /// underscore between 2 and encoder, matching the off_ and res_ spelling, so the literal
        /// cannot be inferred from the field name.
        /// </summary>
        public const string tb_2encoder_system = "tb_2_encoder_system";

        /// <summary>
        /// The unprefixed keys close the table: s and ms, dm_source, and four names ending in _vis.
        /// </summary>
        public const string s = "s";
        public const string ms = "ms";
        public const string dm_vis = "dm_vis";
        public const string dm_source = "dm_source";
        public const string sli_sop_vis = "sli_sop_vis";
        public const string ssx_ramp_vis = "ssx_ramp_vis";
        public const string ais_vis = "ais_vis";
    }
}
