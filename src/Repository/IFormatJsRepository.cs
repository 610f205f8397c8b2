/*
 * Defines the repository for FormatJs and thirteen fixed entries, each pairing an Id with a
 * snake_case Name and a free-text Informations description. Every entry is a static field, so all
 * readers share one instance per entry.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface IFormatJsRepository : IRepository<FormatJs>
    {
        /// <summary>
        /// Field names spell the prefix both ATF and Atf, and C# member names are case-sensitive. A
        /// reference must use each field's exact spelling, for example bannerATFBottomOver but
        /// bannerAtfBottomOverOnScrollHide.
        /// </summary>
        public static FormatJs bannerATFBottomOver = new FormatJs() { Id = "ad323e08-2b7b-4d81-b1a0-711b2efcff76", Name = "banner_atf_bottom_over", Informations = "Escape bottom over" };
        /// <summary>
        /// The on_scroll_hide and on_scroll_show footers differ only in Name, Informations and Id,
        /// and these are the only values set on them.
        /// </summary>
        public static FormatJs bannerAtfBottomOverOnScrollHide = new FormatJs() { Id = "527f394e-e0ff-4a72-b43f-726581533bf8", Name = "banner_atf_bottom_over_on_scroll_hide", Informations = "Footer qui se cache au scroll de la souris" };
        public static FormatJs bannerAtfBottomOverOnScrollShow = new FormatJs() { Id = "c00cf529-8bb7-486e-b4dd-611626145923", Name = "banner_atf_bottom_over_on_scroll_show", Informations = "Footer qui s'affiche au scroll de la souris" };
        public static FormatJs bannerAtfTopOver = new FormatJs() { Id = "6af5365e-731d-4a1a-a4ed-de492c53604c", Name = "banner_atf_top_over", Informations = "Escape top over" };
        public static FormatJs bannerAtfTopPush = new FormatJs() { Id = "6f7e41ad-47b7-45e3-8292-a17a8c561f17", Name = "banner_atf_top_push", Informations = "Escape top push" };
        public static FormatJs fixedBloc = new FormatJs() { Id = "1e814d06-bbb5-4194-94d4-0205e87aa9dd", Name = "fixed_bloc", Informations = "Bannière fixe" };
        /// <summary>
        /// Left and right side variants are separate entries with distinct Ids, so choosing a side
        /// means picking the matching field rather than setting a flag.
        /// </summary>
        public static FormatJs passbackAtfSideLeftOverFixedOnScroll = new FormatJs() { Id = "e96baf19-0704-4b68-878c-ea370c8e8bee", Name = "passback_atf_side_left_over_fixed_on_scroll", Informations = "Side left fixe" };
        public static FormatJs passbackAtfSideRightOverFixedOnScroll = new FormatJs() { Id = "cafb69a6-a8da-46d8-8f85-c1297abf288f", Name = "passback_atf_side_right_over_fixed_on_scroll", Informations = "Side right fixe" };
        public static FormatJs passbackATFSideLeftOverOnScrollShow = new FormatJs() { Id = "3ee69337-2522-44ab-8506-a989c82a8edc", Name = "passback_atf_side_left_over_on_scroll_show", Informations = "Side left on scroll show" };
        public static FormatJs passbackATFSideRightOverOnScrollShow = new FormatJs() { Id = "ea5a27ba-4987-48d2-b2ff-c3f4c03cd68c", Name = "passback_atf_side_right_over_on_scroll_show", Informations = "Side left on scroll show" };
        public static FormatJs cornerDisplay = new FormatJs() { Id = "253852b9-974b-4991-a501-33cb449a13d0", Name = "corner_display", Informations = "Banner display that show on video" };
        public static FormatJs instreamVideoQuabevel = new FormatJs() { Id = "639d0d43-90fb-4542-95e5-ade6dab7859c", Name = "instream_video_quabevel", Informations = "Instream video for Quabevel" };
        /// <summary>
        /// A prefix match on banner_atf_bottom_over catches this entry and the two on_scroll
        /// footers as well as bannerATFBottomOver, because all four Names start with it.
        /// </summary>
        public static FormatJs bannerAtfBottomOverFixed = new FormatJs() { Id = "70ec706d-42b7-4688-9b98-97f33aab38fe", Name = "banner_atf_bottom_over_fixed", Informations = "Footer fixe" };
    }
}
