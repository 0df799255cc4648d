// install: /usr/lib/libaifw_api_vision_picture_enhancer.so
// link: -lpng -ljpeg
/* Stand-in for the TV's AI picture enhancer: its neural network is not here, so an image file (PNG or
   JPEG) is enhanced by plain means: a 3x3 smoothing of the pixels (the network's denoising), then a
   stretch of each colour channel to the full 0-255 range. The new file is written in the format its
   name ends with (.png, .jpg, .jpeg), else in the source's format. */
#include "tvstub.h"
#include <png.h>
#include <jpeglib.h>
#include <setjmp.h>
#include <strings.h>

#define AIFW_API_SUCCESS 1
#define AIFW_API_FAIL 0
#define PICTURE_ENHANCER_TYPE_CNN_8BIT_SMOOTH 1

struct picture_enhancer { int type; };

/* An image of 3 channels (RGB), row after row. */
struct image { int width, height; unsigned char *rgb; };

static int ends_with(const char *s, const char *end)
{
    size_t n = strlen(s), m = strlen(end);
    return n >= m && strcasecmp(s + n - m, end) == 0;
}

static int is_png(const char *path)
{
    unsigned char sig[8] = {0};
    FILE *f = fopen(path, "rb");
    if (!f)
        return 0;
    size_t got = fread(sig, 1, 8, f);
    fclose(f);
    return got == 8 && png_sig_cmp(sig, 0, 8) == 0;
}

static int read_png(const char *path, struct image *img)
{
    png_image p;
    memset(&p, 0, sizeof p);
    p.version = PNG_IMAGE_VERSION;
    if (!png_image_begin_read_from_file(&p, path))
        return -1;
    p.format = PNG_FORMAT_RGB;
    img->width = p.width;
    img->height = p.height;
    img->rgb = malloc(PNG_IMAGE_SIZE(p));
    if (!png_image_finish_read(&p, NULL, img->rgb, 0, NULL)) {
        free(img->rgb);
        return -1;
    }
    return 0;
}

static int write_png(const char *path, const struct image *img)
{
    png_image p;
    memset(&p, 0, sizeof p);
    p.version = PNG_IMAGE_VERSION;
    p.width = img->width;
    p.height = img->height;
    p.format = PNG_FORMAT_RGB;
    return png_image_write_to_file(&p, path, 0, img->rgb, 0, NULL) ? 0 : -1;
}

struct jpeg_failure { struct jpeg_error_mgr mgr; jmp_buf jump; };

static void jpeg_fail(j_common_ptr cinfo)
{
    longjmp(((struct jpeg_failure *)cinfo->err)->jump, 1);
}

static int read_jpeg(const char *path, struct image *img)
{
    struct jpeg_decompress_struct cinfo;
    struct jpeg_failure err;
    FILE *f = fopen(path, "rb");
    if (!f)
        return -1;
    img->rgb = NULL;
    cinfo.err = jpeg_std_error(&err.mgr);
    err.mgr.error_exit = jpeg_fail;
    if (setjmp(err.jump)) {
        jpeg_destroy_decompress(&cinfo);
        fclose(f);
        free(img->rgb);
        return -1;
    }
    jpeg_create_decompress(&cinfo);
    jpeg_stdio_src(&cinfo, f);
    jpeg_read_header(&cinfo, TRUE);
    cinfo.out_color_space = JCS_RGB;
    jpeg_start_decompress(&cinfo);
    img->width = cinfo.output_width;
    img->height = cinfo.output_height;
    img->rgb = malloc((size_t)img->width * img->height * 3);
    while (cinfo.output_scanline < cinfo.output_height) {
        JSAMPROW row = img->rgb + (size_t)cinfo.output_scanline * img->width * 3;
        jpeg_read_scanlines(&cinfo, &row, 1);
    }
    jpeg_finish_decompress(&cinfo);
    jpeg_destroy_decompress(&cinfo);
    fclose(f);
    return 0;
}

static int write_jpeg(const char *path, const struct image *img)
{
    struct jpeg_compress_struct cinfo;
    struct jpeg_failure err;
    FILE *f = fopen(path, "wb");
    if (!f)
        return -1;
    cinfo.err = jpeg_std_error(&err.mgr);
    err.mgr.error_exit = jpeg_fail;
    if (setjmp(err.jump)) {
        jpeg_destroy_compress(&cinfo);
        fclose(f);
        return -1;
    }
    jpeg_create_compress(&cinfo);
    jpeg_stdio_dest(&cinfo, f);
    cinfo.image_width = img->width;
    cinfo.image_height = img->height;
    cinfo.input_components = 3;
    cinfo.in_color_space = JCS_RGB;
    jpeg_set_defaults(&cinfo);
    jpeg_set_quality(&cinfo, 95, TRUE);
    jpeg_start_compress(&cinfo, TRUE);
    while (cinfo.next_scanline < cinfo.image_height) {
        JSAMPROW row = img->rgb + (size_t)cinfo.next_scanline * img->width * 3;
        jpeg_write_scanlines(&cinfo, &row, 1);
    }
    jpeg_finish_compress(&cinfo);
    jpeg_destroy_compress(&cinfo);
    fclose(f);
    return 0;
}

/* Smooths with the 3x3 kernel 1 2 1 / 2 4 2 / 1 2 1 (edges repeat), then stretches each channel. */
static void enhance(struct image *img)
{
    int w = img->width, h = img->height;
    unsigned char *out = malloc((size_t)w * h * 3);
    static const int k[3][3] = {{1, 2, 1}, {2, 4, 2}, {1, 2, 1}};
    int lo[3] = {255, 255, 255}, hi[3] = {0, 0, 0};
    for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++)
            for (int c = 0; c < 3; c++) {
                int sum = 0;
                for (int dy = -1; dy <= 1; dy++)
                    for (int dx = -1; dx <= 1; dx++) {
                        int yy = y + dy < 0 ? 0 : y + dy >= h ? h - 1 : y + dy;
                        int xx = x + dx < 0 ? 0 : x + dx >= w ? w - 1 : x + dx;
                        sum += k[dy + 1][dx + 1] * img->rgb[((size_t)yy * w + xx) * 3 + c];
                    }
                unsigned char v = (sum + 8) / 16;
                out[((size_t)y * w + x) * 3 + c] = v;
                if (v < lo[c])
                    lo[c] = v;
                if (v > hi[c])
                    hi[c] = v;
            }
    for (size_t i = 0; i < (size_t)w * h * 3; i++) {
        int c = i % 3;
        if (hi[c] > lo[c])
            out[i] = (out[i] - lo[c]) * 255 / (hi[c] - lo[c]);
    }
    free(img->rgb);
    img->rgb = out;
}

int picture_enhancer_create(struct picture_enhancer **handle)
{
    if (!handle)
        return AIFW_API_FAIL;
    *handle = calloc(1, sizeof **handle);
    return *handle ? AIFW_API_SUCCESS : AIFW_API_FAIL;
}

int picture_enhancer_init(struct picture_enhancer *handle, int type)
{
    if (!handle || type != PICTURE_ENHANCER_TYPE_CNN_8BIT_SMOOTH)
        return AIFW_API_FAIL;
    handle->type = type;
    return AIFW_API_SUCCESS;
}

int picture_enhancer_run_file(struct picture_enhancer *handle, const char *src_file, const char *dest_file)
{
    struct image img;
    if (!handle || !handle->type || !src_file || !dest_file)
        return AIFW_API_FAIL;
    int src_png = is_png(src_file);
    if ((src_png ? read_png(src_file, &img) : read_jpeg(src_file, &img)) != 0)
        return AIFW_API_FAIL;
    enhance(&img);
    int to_png = ends_with(dest_file, ".png") ? 1 : ends_with(dest_file, ".jpg") || ends_with(dest_file, ".jpeg") ? 0 : src_png;
    int ret = to_png ? write_png(dest_file, &img) : write_jpeg(dest_file, &img);
    free(img.rgb);
    return ret == 0 ? AIFW_API_SUCCESS : AIFW_API_FAIL;
}

int picture_enhancer_deinit(struct picture_enhancer *handle)
{
    if (!handle)
        return AIFW_API_FAIL;
    handle->type = 0;
    return AIFW_API_SUCCESS;
}

int picture_enhancer_destroy(struct picture_enhancer **handle)
{
    if (!handle || !*handle)
        return AIFW_API_FAIL;
    free(*handle);
    *handle = NULL;
    return AIFW_API_SUCCESS;
}
