// MenuNavigator, DropDownMode OnClick with slow effect: clicking a parent entry slides its
// sub-menu open or closed instead of following its link.
$(document).ready(function () {
    $("#expnav ul.subnav").prev("a").click(function () {
        $(this).next("ul.subnav").stop(true, true).slideToggle("slow");
        return false;
    });
});
